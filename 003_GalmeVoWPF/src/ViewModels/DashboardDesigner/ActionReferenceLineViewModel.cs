/*
 * Tracks a line between the centres of two designer objects for drawing an action reference,
 * scaled by each object's current page zoom. The constructor computes both endpoints and
 * subscribes to each object's PropertyChanged. Geometry changes on the source object move
 * StartPoint, those on the target move EndPoint, and both also announce ElipseSize. Dispose
 * detaches both handlers and must be called, or the two objects keep holding this instance through
 * their events.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using BelveRio.MVVM;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Presentation.MainPage;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    public class ActionReferenceLineViewModel: ViewModelBase, IDisposable
    {
        private readonly SafeHandle _handle = new SafeFileHandle(IntPtr.Zero, true);
        
        private readonly StarObj _starObject1;
        private readonly StarObj _starObject2;
        
        private Point _startPoint;
        private Point _endPoint;
        
        public Point StartPoint
        {
            get => _startPoint;
            private set => Set(ref _startPoint, value, nameof(StartPoint));
        }
        
        public Point EndPoint
        {
            get => _endPoint;
            private set => Set(ref _endPoint, value, nameof(EndPoint));
        }
        
        /// <summary>
        /// A square whose side is ten times the distance between the endpoints; for (0,0) and (3,4)
        /// the distance is 5, giving 50 by 50. It is computed on read, so the position handlers
        /// raise its change explicitly.
        /// </summary>
        public Size ElipseSize => new Size((_startPoint - _endPoint).Length*10, (_startPoint - _endPoint).Length*10);

        public ActionReferenceType ActionReferenceType { get; private set; }

        /// <summary>
        /// Each flag is tested separately, so several of these can be true at once when the type
        /// combines flags.
        /// </summary>
        public bool IsIncomingReferenceVisible => ActionReferenceType.HasFlag(ActionReferenceType.Incoming);
        public bool IsOutgoingReferenceVisible => ActionReferenceType.HasFlag(ActionReferenceType.Outgoing);
        public bool IsInactiveReferenceVisible => ActionReferenceType.HasFlag(ActionReferenceType.Inactive);
        public bool IsWithoutTargetReferenceVisible => ActionReferenceType.HasFlag(ActionReferenceType.WithoutTarget);

        public ActionReferenceLineViewModel(StarObj starObject1, StarObj starObject2, ActionReferenceType actionReferenceType)
        {
            _starObject1 = starObject1;
            _starObject2 = starObject2;

            ActionReferenceType = actionReferenceType;
            
            // The fields are written directly here rather than through the setters, so no change
            // notification is raised during construction.
            _startPoint = new Point(GetX(_starObject1),GetY(_starObject1));
            _endPoint = new Point(GetX(_starObject2),GetY(_starObject2));
            
            _starObject1.PresObj.PropertyChanged += SourcePositionChanged;
            _starObject2.PresObj.PropertyChanged += TargetPositionChanged;
        }

        private void SourcePositionChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the four geometry properties move the centre; every other property change is
            // ignored.
            if (e.PropertyName == "Left" || e.PropertyName == "Width" || e.PropertyName == "Top" || e.PropertyName == "Height")
            {
                this.StartPoint = new Point(GetX(_starObject1), GetY(_starObject1));
                OnPropertyChanged(nameof(ElipseSize));
            }
        }

        private void TargetPositionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Left" || e.PropertyName == "Width" || e.PropertyName == "Top" || e.PropertyName == "Height")
            {
                this.EndPoint = new Point(GetX(_starObject2), GetY(_starObject2));
                OnPropertyChanged(nameof(ElipseSize));
            }
        }

        /// <summary>
        /// Gives the centre X in zoomed pixels, truncated toward zero: Left 100, Width 40 and zoom
        /// 1.5 give 150 + 30 = 180.
        /// </summary>
        private int GetX(StarObj starObject)
        {
            double zoomFactor = starObject.StarMainPage.ActPage.ZoomFactor;
            return (int)(starObject.PresObj.Left * zoomFactor + starObject.PresObj.Width * zoomFactor / 2);
        }
        
        /// <summary>
        /// Same calculation on the vertical axis, using Top and Height.
        /// </summary>
        private int GetY(StarObj starObject)
        {
            double zoomFactor = starObject.StarMainPage.ActPage.ZoomFactor;
            return (int)(starObject.PresObj.Top * zoomFactor + starObject.PresObj.Height * zoomFactor / 2);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed;

        private void Dispose(bool pmDisposing)
        {
            if (_disposed) return;

            if (pmDisposing)
            {
                _handle.Dispose();
                
                _starObject1.PresObj.PropertyChanged -= SourcePositionChanged;
                _starObject2.PresObj.PropertyChanged -= TargetPositionChanged;
            }

            _disposed = true;
        }
    }
}
