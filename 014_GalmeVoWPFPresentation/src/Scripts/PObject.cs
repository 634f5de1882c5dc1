using CalvoVia.Controls;

// ReSharper disable once CheckNamespace
namespace GalmeVo.WPF.Presentation.Scripts {
    /// <summary>
    ///     Summary description for PObject.
    /// </summary>
    public class PObject {
        private readonly PresBaseObj _ga;

        /// <summary>
        ///     Constructor of the PObject class.
        /// </summary>
        /// <param name="gaIn">the graphic object</param>
        public PObject(PresBaseObj gaIn) {
            _ga = gaIn;
        }

        /// <summary>
        ///     Accesses the graphic object of this object
        /// </summary>
        public PresBaseObj VObj {
            get { return _ga; }
        }

        /// <summary>
        ///     Accesses the key property of the graphic object.
        /// </summary>
        public string ObjKey {
            // The key is the graphic object's Name; a null graphic object makes this throw.
            get { return _ga.Name; }
        }
    }
}
