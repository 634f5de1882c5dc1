namespace BelveRio.Exceptions
{
    /// <summary>
    /// An error of the program, with its number and the source file that raised it.
    /// </summary>
    public class TLanravanException : Exception
    {
        public int Number { get; }

        public TLanravanException(string pmMessage, int pmNumber, string pmSource) : base(pmMessage)
        {
            Number = pmNumber;
            Source = pmSource;
        }
    }
}
