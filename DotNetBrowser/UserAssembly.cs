/*
 * Holds one user-added assembly: the loaded Assembly, the path it was loaded from, a missing flag
 * and a removal flag. MainForm creates entries with missing set to false and flags them instead of
 * deleting them.
 */
using System.Reflection;

namespace DotNetBrowser
{
    [System.Serializable]
    public sealed class UserAssembly
    {
        private Assembly _assembly = null;
        private bool _missing = false;
        private string _path = null;
        /// <summary>
        /// Not set by the constructor, so every new entry starts unflagged.
        /// </summary>
        private bool _markedForRemoval = false;

        public UserAssembly(Assembly assy, string path, bool missing)
        {
            _assembly = assy;
            _path = path;
            _missing = missing;
        }

        public Assembly GetAssembly()
        {
            return _assembly;
        }

        public void SetAssembly(Assembly value)
        {
            _assembly = value;
        }

        public string GetPath()
        {
            return _path;
        }

        public void SetPath(string value)
        {
            _path = value;
        }

        public bool IsMissing()
        {
            return _missing;
        }

        public void SetMissing(bool value)
        {
            _missing = value;
        }

        public bool IsMarkedForRemoval()
        {
            return _markedForRemoval;
        }

        public void SetMarkedForRemoval(bool value)
        {
            _markedForRemoval = value;
        }
    }
}
