using System.Collections.Generic;

#nullable enable

namespace PrinoVia.Helpers
{
    // Zeitweilige Information wird in diese Queue aufgenommen.
    // Dieser wird vom Error-Window bzw. dem Debug Mitschnitt Window angezeigt.
    // Ist die Queue voll, wird der älteste Eintrag gelöscht
    public class LimitedQueue<T> : Queue<T>
    {
        public int Limit { get; set; }
        private readonly object rtWritelock = new object();
        public LimitedQueue(int pmLimit) : base(pmLimit)
        {
            lock (rtWritelock)
            {
                Limit = pmLimit;
            }
        }
        /// <summary>
        /// This hides Queue&lt;T&gt;.Enqueue rather than overriding it, so calls made through a
        /// Queue&lt;T&gt; reference skip the limit. Only this method takes rtWritelock.
        /// </summary>
        public new void Enqueue(T pmItem)
        {
            lock (rtWritelock)
            {
                // A Limit of 0 or less silently drops every item.
                if (Limit > 0)
                {
                    // A loop rather than a single Dequeue because Limit can be lowered later. With
                    // 10 items and Limit set to 3, the next call drops 8 and then adds 1.
                    while (Count >= Limit)
                    {
                        Dequeue();
                    }
                    base.Enqueue(pmItem);
                }
            }
        }
    }
}
