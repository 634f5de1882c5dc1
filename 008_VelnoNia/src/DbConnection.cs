/*
 * Pairs a caption with a connection state and formats them for display, showing the state only
 * when it is not Connected.
 */
namespace VelnoNia
{
    public class DbConnection
    {

        public string Caption { get; set; }
        public EdbcState State { get; set; }


        public DbConnection(string captionIn, EdbcState stateIn)
        {
            this.Caption = captionIn;
            this.State = stateIn;
        }
        /// <summary>
        /// The int is cast without a range check, so 42 becomes an unnamed state that ToString
        /// prints as "Caption (42)".
        /// </summary>
        public DbConnection(string captionIn, int stateIn)
        {
            this.Caption = captionIn;
            this.State = (EdbcState)stateIn;
        }

        public enum EdbcState
        {
            Initial,
            Connecting,
            Connected,
            Closing,
            Closed,
            Failed,
            Stopped,
            Refresh,
            Lost,
            ReadOnly,
            UserAbort
        }

        public override string ToString()
        {
            // For example, "Sales" with Failed gives "Sales (Failed)", while "Sales" with
            // Connected gives just "Sales".
            string state = this.State != EdbcState.Connected ? " (" + this.State.ToString() + ")" : "";
            return this.Caption + state;
        }
    }
}
