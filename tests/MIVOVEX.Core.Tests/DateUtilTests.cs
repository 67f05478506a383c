using System;
using MIVOVEX.Core.Service.Common;
using MIVOVEX.Core.Service.Localization;
using Xunit;

namespace MIVOVEX.Core.Tests
{
    /// <summary>How long ago a program was last opened, as its row shows it.</summary>
    public class DateUtilTests
    {
        [Fact]
        public void ADayOverAYearAgoReadsOneYear()
        {
            Assert.Equal(new TranslatedText(TranslationId.ProgramSettings_Profile_Year, 1).Text, DateUtil.TimeAgo(DateTime.Now.AddDays(-366)));
        }
    }
}
