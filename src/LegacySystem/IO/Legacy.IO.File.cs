/*
 * Declares an empty LegacySystem.IO.File class; inside this namespace, File resolves to it rather
 * than System.IO.File.
 */
using System.IO;

namespace LegacySystem.IO
{
    public class File
    {
        // Methods
        public File()
        {
        }
    }
}
