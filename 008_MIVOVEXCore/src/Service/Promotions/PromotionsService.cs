/*
 * Returns the promotions shown for a program type. Games get a single game-play promotion built
 * from translated title and link texts, and any other type gets an empty sequence. The result is
 * computed synchronously and wrapped in a completed task, with a new promotion object made on each
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MIVOVEX.Core.Service.Common;
using MIVOVEX.Core.Service.Localization;
using ML.CommonLibrary.Model.Game;

namespace MIVOVEX.Core.Service.Promotions
{
    /// <summary>
    /// The promotions of the games tab: the game-play site (a game-play promotion, kept when only
    /// those are shown). The programs tab has none.
    /// </summary>
    public class PromotionsService : IPromotionsService
    {
        public event EventHandler<EventArgs> PromotionsChanged;

        public Task<IEnumerable<IPromotion>> GetAvailablePromotionsAsync(ProgramType programType)
        {
            // Any type other than Game gets an empty sequence, not null.
            if (programType != ProgramType.Game)
            {
                return Task.FromResult(Enumerable.Empty<IPromotion>());
            }
            // The link is the translated link text with a fixed query suffix appended. TitleID and
            // GamePlayPromo mark this entry as the game-play promotion.
            IPromotion gamePlay = new Promotion
            {
                Title = TranslatedText.FromId(TranslationId.Home_Intel_GamePlay_Text).Text,
                ActionLink = TranslatedText.FromId(TranslationId.Home_Intel_GamePlay_Link).Text + "/?=IGCC",
                GamePlayPromo = true,
                TitleID = "GamePlay"
            };
            return Task.FromResult<IEnumerable<IPromotion>>(new[] { gamePlay });
        }

        /// <summary>
        /// Only Title, ActionLink, GamePlayPromo and TitleID are set here; the other properties
        /// keep their defaults. Image is built anew from ActionLink on each read.
        /// </summary>
        private class Promotion : IPromotion
        {
            public IFeatureImage Image => new FeatureImage(ActionLink);
            public string Title { get; set; }
            public string Description { get; set; }
            public string ActionLink { get; set; }
            public string URLLink { get; set; }
            public bool FileExists { get; set; }
            public string FilePath { get; set; }
            public string Message { get; set; }
            public bool GamePlayPromo { get; set; }
            public string TitleID { get; set; }
        }
    }
}
