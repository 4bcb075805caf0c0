namespace Cad.CyCore.Collections
{
    /// <summary>
    /// A strongly typed collection of BaseProperties elements.
    /// </summary>
    public interface IBasePropertiesCollection
    {
        /// <summary>
        /// Number of property sets.
        /// </summary>
        int Count
        {
            get;
        }

        /// <summary>
        /// True when access is synchronized.
        /// </summary>
        bool IsSynchronized
        {
            get;
        }

        /// <summary>
        /// Object to lock on.
        /// </summary>
        object SyncRoot
        {
            get;
        }

        /// <summary>
        /// Copies into array starting at arrayIndex.
        /// </summary>
        void CopyTo(BaseProperties[] array, int arrayIndex);

        /// <summary>
        /// Returns a typed enumerator.
        /// </summary>
        IBasePropertiesEnumerator GetEnumerator();
    }
}
