/*
 * Holds one lazily created shared instance that carries a window reference for other code to set
 * and read.
 */
using System.Windows;
using System.Windows.Controls;

namespace Reason.View.Factory
{
    public class Configration
    {
        static Configration _singleton = null;
        public static Configration Singleton
        {
            get
            {
                if (_singleton == null)
                {
                    _singleton = new Configration();
                }
                return _singleton;
            }

        }

        /// <summary>
        /// Stays null until some caller assigns it.
        /// </summary>
        public System.Windows.Window ParentWindow { get; set; }
    }
}
