using MIVOVEX.Core.ViewModel.Home;

namespace MIVOVEX.Core.Message
{
    public class OpenApplicationDetailMessage
    {
        /// <summary>
        /// Message sent out when the application detail panel gets send the open command. message.Item has the value of which item is
        /// to be opened.
        /// </summary>
        public OpenApplicationDetailMessage(ProgramItemViewModel item)
        {
            this.Item = item;
        }
        public ProgramItemViewModel Item { get; private set; }
    }

    public class BeginOptionApplicationDetailMessage
    {
        /// <summary>
        /// Message SEND OUT before the application detail panel gets send the open command. message.Item has the value of which item is
        /// to be opened. Request to open App Detail can be cancelled (message.Cancel = true).
        /// </summary>
        public BeginOptionApplicationDetailMessage(ProgramItemViewModel item)
        {
            this.Item = item;
            this.Cancel = false;
        }
        public ProgramItemViewModel Item { get; private set; }
        /// <summary>
        /// The setter lets a receiver cancel the open request.
        /// </summary>
        public bool Cancel { get; set; } // Setter is used by receiver of this message to cancel the open request
    }

    /// <summary>
    /// ShowAll tells receivers whether all promotions should be shown.
    /// </summary>
    public class PromotionsChangedMessage
    {
        public PromotionsChangedMessage(bool val)
        {
            this.ShowAll = val;
        }
        public bool ShowAll { get; private set; }
    }
}
