using System;
using System.Runtime.Serialization;

using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyMath;
using Cad.CyCore.Graphics2D;

namespace Cad.CyCore.Quantities
{
	//*****************************************************************************
	/// <summary>
	/// This class stores the contribution factor of an area polygon.
	/// </summary>
	[Serializable]
  public abstract class AreaPolyInfo : ICloneable, ISerializable
	{
    /// <summary>
    /// Not range-checked; zero, negative or any other double is stored as given.
    /// </summary>
    private double contributionFactor;

    //==================================================
    /// <summary>
    ///   Clone.
    /// </summary>
    public abstract object Clone();

    //==================================================
		/// <summary>
    ///   constructor
		/// </summary>
    /// <param name="polyFactor">the contribution factor of this polygon</param>
    public AreaPolyInfo(double polyFactor)
		{
      this.contributionFactor = polyFactor;
    }

		//==================================================
		/// <summary>
    ///   Copy-constructor
		/// </summary>
    /// <param name="srcInfo">the polygon info to clone</param>
    public AreaPolyInfo(AreaPolyInfo srcInfo)
		{
			if (srcInfo == null)
				throw new BaseArgumentNullException("srcInfo");

      // The copy constructor copies only the factor; derived classes copy their own fields.
      this.contributionFactor = srcInfo.contributionFactor;
		}

    //==================================================
    /// <summary>
    ///   deserialization constructor
    /// </summary>
    /// <param name="info">the serialization info</param>
    /// <param name="context">the serialization context</param>
    protected AreaPolyInfo(SerializationInfo info, StreamingContext context)
    {
      // The key must match the one written in GetObjectData.
      this.contributionFactor = info.GetDouble("contributionFactor");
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
      // Overrides must call this, otherwise the factor is missing when the deserialization
      // constructor reads it.
      info.AddValue("contributionFactor", contributionFactor);
    }

    #endregion

    //==================================================
    /// <summary>
    ///   Contribution factor.
    /// </summary>
    public double ContributionFactor
    {
      get { return contributionFactor; }
    }

		//==================================================
		/// <summary>
		/// This method copies the values of 'this' into 'destination'.
		/// </summary>
		/// <param name="destination"></param>
    public virtual void CopyValuesTo(AreaPolyInfo destination)
		{
			if (destination == null)
				throw new BaseArgumentNullException("destination");

			if (destination == this)
				return;

			// This calls the destination's CopyValuesFrom, so a derived destination's override
			// also runs.
			destination.CopyValuesFrom(this);
    }

		//==================================================
		/// <summary>
		/// This method copies the values of 'source' in 'this'.
		/// </summary>
		/// <param name="source"></param>
    public virtual void CopyValuesFrom(AreaPolyInfo source)
		{
			if (source == null)
				throw new BaseArgumentNullException("source");

			// Copying from itself is a no-op.
			if (source == this)
				return;

      contributionFactor = source.contributionFactor;
		}
	}
}
