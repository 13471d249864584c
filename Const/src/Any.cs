/*
 * Keeps one static string that any code can read or assign.
 */
using System.Windows.Forms;

namespace Const
{
    public class Any
    {
        public Any()
        {
        }      

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public static string TeldeviaManName = string.Empty;      
    }
}
