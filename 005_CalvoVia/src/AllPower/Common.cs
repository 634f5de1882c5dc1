/*
 * Empty class with only a constructor that does nothing; it declares no other members.
 */
using CalvoVia.Project;
using CalvoVia.AllPower;
using CalvoVia.Controls.Tacho;
using CalvoVia.Controls.Map;

namespace CalvoVia.AllPower {
    public class Common {
        public Common() {
        }
    }
}
