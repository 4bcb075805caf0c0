namespace Cad.CyCore
{
    /// <summary>
    /// Public interface for braveRel child objects
    /// </summary>
    public interface IChildObject : IBaseObject
    {
        #region Public properties of the child object

        /// <summary>
        /// This objects parent.
        /// </summary>
        IBaseObject Parent
        {
            // The object this child belongs to; transformations and deletion of the parent usually
            // affect the child too.
            get;
        }

        #endregion Public properties of the child object
    }
}
