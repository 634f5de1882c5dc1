/*
 * Holds counters and status texts for display and raises PropertyChanged for each change. Every
 * setter stores the value first and then passes the notification to Run on the injected dispatcher
 * helper.
 */
using System;
using System.ComponentModel;
using BelveRio.Infrastructure;
using VelnoNia.PresInterfaces;

namespace GalmeVo.WPF.Presentation.Server
{
    public class PerformanceInfo : INotifyPropertyChanged,
        IPerformanceInfo
    {
        private readonly IDispatcherHelper dispatcher;
        private int loadondemand;
        private int datacells;

        private int datavolume;
        private int textcells;
        private int threads;
        /// <summary>
        /// The text fields start empty rather than null, so bindings read an empty string before
        /// the first update.
        /// </summary>
        private string actiontext = "";
        private string lastexception = "";

        /// <summary>
        /// Most setters need the dispatcher. Only ActionText and LoadOnDemand check it for null;
        /// the other setters throw NullReferenceException after storing their value.
        /// </summary>
        public PerformanceInfo(IDispatcherHelper DisPatcherIN)
        {
            this.dispatcher = DisPatcherIN;
        }

        #region IPerformanceInfo Members
        
        public int DataVolume
        {
            get => this.datavolume;
            set
            {
                this.datavolume = value;
                // The name string must match the property name, or bound views will not refresh.
                this.dispatcher.Run(() => this.RaisePropertyChanged("DataVolume"));
            }
        }
        
        public int DataCells
        {
            get => this.datacells;
            set
            {
                this.datacells = value;
                this.dispatcher.Run(() => this.RaisePropertyChanged("DataCells"));
            }
        }
        
        public int TextCells
        {
            get => this.textcells;
            set
            {
                this.textcells = value;
                this.dispatcher.Run(() => this.RaisePropertyChanged("TextCells"));
            }
        }
        
        public int Threads
        {
            get => this.threads;
            set
            {
                this.threads = value;
                this.dispatcher.Run(() => this.RaisePropertyChanged("Threads"));
            }
        }
        
        public string ActionText
        {
            get => this.actiontext;
            set
            {
                this.actiontext = value;
                this.dispatcher?.Run(() => this.RaisePropertyChanged("ActionText"));
            }
        }
        
        public int LoadOnDemand
        {
            get => this.loadondemand;
            set
            {
                this.loadondemand = value;
                this.dispatcher?.Run(() => this.RaisePropertyChanged("LoadOnDemand"));
            }
        }
        
        public string LastException
        {
            get => this.lastexception;
            set
            {
                this.lastexception = value;
                this.dispatcher.Run(() => this.RaisePropertyChanged("LastException"));
            }
        }
        #endregion


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler? PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            // Reads the handler once, so a listener removed in the meantime cannot null it between
            // the check and the call.
            PropertyChangedEventHandler? handler = this.PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
