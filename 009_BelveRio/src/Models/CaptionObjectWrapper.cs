namespace BelveRio.Models
{
    /// <summary>
    /// Pairs a display caption that raises change notification with an arbitrary item.
    /// </summary>
    public class CaptionObjectWrapper<T> : MVVM.ViewModelBase
    {
        private string caption;

        public string Caption
        {
            get => caption;
            set => Set(ref caption, value);
        }

        // What ever you want to add
        public T Item { get; set; }
    }
}
