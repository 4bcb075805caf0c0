using System;
using System.Runtime.Serialization;

using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyMath;
using Cad.CyCore.Graphics3D;

namespace Cad.CyCore.Quantities
{
	//*****************************************************************************
	/// <summary>
	/// This class stores the integration formula of an area result entity.
	/// </summary>
	[Serializable]
	public class AreaResultEntityInfo : ICloneable, ISerializable
	{
    /// <summary>
    /// Stored as given; null is accepted and serialized unchanged.
    /// </summary>
    private string formula;

		//==================================================
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="formula">the formula to use for trapezoidal integration.</param>
		public AreaResultEntityInfo(string formula)
		{
      this.formula = formula;
    }

		//==================================================
		/// <summary>
		/// copy-constructor
		/// </summary>
		/// <param name="srcInfo">the AreaResultEntityInfo object to clone.</param>
		public AreaResultEntityInfo(AreaResultEntityInfo srcInfo)
		{
			if (srcInfo == null)
				throw new BaseArgumentNullException("srcInfo");

      this.formula = srcInfo.formula;
    }

    //==================================================
    /// <summary>
    ///   constructor for deserialization
    /// </summary>
    /// <param name="info">the info</param>
    /// <param name="context">the context</param>
    protected AreaResultEntityInfo(SerializationInfo info, StreamingContext context)
    {
      // The key must match the one written in GetObjectData.
      this.formula = info.GetString("formula");
    }

    //==================================================
    /// <summary>
    ///   ICloneable implementation: This method creates a clone.
    /// </summary>
    /// <returns>The clone as new object.</returns>
    public virtual object Clone()
		{
      // Derived classes must override this, otherwise their clones are plain AreaResultEntityInfo
      // objects.
      return new AreaResultEntityInfo(this);
		}

    #region ISerializable Members

    //==================================================
    /// <summary>
    ///   ISerializable implementation.
    /// </summary>
    /// <param name="info">the info</param>
    /// <param name="context">the context</param>
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("formula", formula);
    }
		#endregion

    //==================================================
    /// <summary>
    ///   Formula for integration.
    /// </summary>
    public string Formula
    {
      get { return formula; }
    }

		//==================================================
		/// <summary>
		/// This method copies the values of 'this' into 'destination'.
		/// </summary>
		/// <param name="destination"></param>
		//====================================
		public virtual void CopyValuesTo(AreaResultEntityInfo destination)
		{
			if (destination == null)
				throw new BaseArgumentNullException("destination");

			if (destination == this)
				return;

			// This calls the destination's CopyValuesFrom, so a derived destination's override
			// runs and can copy its own fields as well.
			destination.CopyValuesFrom(this);
    }

		//==================================================
		/// <summary>
		/// This method copies the values of 'source' in 'this'.
		/// </summary>
		/// <param name="source"></param>
		//====================================
		public virtual void CopyValuesFrom(AreaResultEntityInfo source)
		{
			if (source == null)
				throw new BaseArgumentNullException("source");

			// Copying from itself is a no-op.
			if (source == this)
				return;

      formula = source.formula;
		}
	}
}
