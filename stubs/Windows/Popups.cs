// Stand-in for Windows.UI.Popups.MessageDialog (UWP): no one sees a dialog on this host, so
// ShowAsync writes what it would show to the standard error and answers with the default command.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Windows.UI.Popups
{
    public interface IUICommand
    {
        string Label { get; set; }

        object Id { get; set; }
    }

    public sealed class UICommand : IUICommand
    {
        public string Label { get; set; }

        public object Id { get; set; }
    }

    public sealed class MessageDialog
    {
        public MessageDialog(string content)
        {
            Content = content;
        }

        public string Content { get; set; }

        public string Title { get; set; }

        public IList<IUICommand> Commands { get; } = new List<IUICommand>();

        public uint DefaultCommandIndex { get; set; }

        public Task<IUICommand> ShowAsync()
        {
            var answer = Commands.Count > DefaultCommandIndex ? Commands[(int)DefaultCommandIndex] : null;
            Console.Error.WriteLine($"MessageDialog: {Title}: {Content} -> {answer?.Label}");
            return Task.FromResult(answer);
        }
    }
}
