/*
 * Holds one bindable text for a version label, stored through ViewModelBase's Set helper and read
 * back unchanged.
 */
using BelveRio.MVVM;

namespace BelveRio.ViewModels
{
    public class ApplicationInfoViewModel : ViewModelBase
    {
        private string _lblVersionText;

        public string LblVersionText
        {
            get { return _lblVersionText; }
            set { Set(ref _lblVersionText, value); }
        }

    }
}
