/*
 * Stand-in for IWshRuntimeLibrary, the COM library of Windows Script Host, which Mono can't have.
 * A shortcut is saved as a text file of name=value lines at its path.
 */
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string WorkingDirectory { get; set; }
        string TargetPath { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShellClass
    {
        public object CreateShortcut(string pathLink)
        {
            return new Shortcut(pathLink);
        }

        private class Shortcut : IWshShortcut
        {
            private readonly string path;

            public Shortcut(string path)
            {
                this.path = path;
            }

            public string WorkingDirectory { get; set; }
            public string TargetPath { get; set; }
            public string Description { get; set; }
            public string IconLocation { get; set; }

            public void Save()
            {
                File.WriteAllLines(path, new[]
                {
                    "WorkingDirectory=" + WorkingDirectory, "TargetPath=" + TargetPath,
                    "Description=" + Description, "IconLocation=" + IconLocation
                });
            }
        }
    }
}
