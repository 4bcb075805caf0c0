/*
 * Records changes made to a span of text, each one a modification type and a scale applied from a
 * start index to an end index, and collects them in a list that V2DTextModifier owns.
 * V2DTextModifier only ever adds entries that cover a single index. Both classes serialize
 * themselves through ISerializable with a DataVersion entry, and each deserializing constructor
 * reads back the same keys that GetObjectData writes.
 */
using System;
using System.Runtime.Serialization;
using Cad.CyUtil;
using Cad.CyUtil.Collections;


namespace Cad.CyCore.V2D
{
	#region Enhanced Attempt 2 - Lists

	[Serializable]
	public class V2DTextModificationList : BaseList< V2DTextModification >
	{

		#region Constructors

		public V2DTextModificationList()
		{}

		public V2DTextModificationList(int capacity) : base(capacity)
		{}

		public V2DTextModificationList(V2DTextModificationList source) : base(source)
		{}

		protected V2DTextModificationList(SerializationInfo a, StreamingContext b): base(a,b)
		{ }

		#endregion

		public override object Clone()
		{
			return new V2DTextModificationList(this);
		}

		/// <summary>
		/// Unlike Clone, which passes this list to the base copy constructor, this builds a new
		/// list sized to Count and fills it with DeepCopyFieldsTo.
		/// </summary>
		public override object Copy()
		{
			V2DTextModificationList copy = new V2DTextModificationList(this.Count);
			DeepCopyFieldsTo(copy);
			return copy;
		}

		/// <summary>
		/// Null entries are dropped silently, so the list never holds null.
		/// </summary>
		public void Add(V2DTextModification modification)
		{
			if(modification == null)
				return;

			base.Add(modification);
		}

	}
	
	#endregion

	#region V2DTextModification


	[Serializable]
	public class V2DTextModification : ISerializable, ICloneable
	{
		private int m_DataVersion = 0;		
		private int m_startIndex;
		private int m_endIndex;
		private V2DTextModificationType m_modType;
		private double m_scale;

		public V2DTextModification(int startIndex, int endIndex, V2DTextModificationType modificationType, double scale)
		{
			// Equal indexes are allowed and describe a single position, as V2DTextModifier uses
			// them.
			if(startIndex > endIndex)
				throw new BaseArgumentException("endIndex may not be less then the startIndex", "endIndex");
				
			m_startIndex = startIndex;
			m_endIndex = endIndex;
			m_modType = modificationType;
			m_scale = scale;			
		}

		//Copy Constructor
		public V2DTextModification(V2DTextModification source)
		{
			m_DataVersion = source.m_DataVersion;
			m_startIndex = source.m_startIndex;
			m_endIndex = source.m_endIndex;
			m_modType = source.m_modType;
			m_scale = source.m_scale;
		}

		public V2DTextModification(SerializationInfo info, StreamingContext context)
		{
			m_DataVersion = (int)info.GetValue("DataVersion", typeof(int));

			m_startIndex = (int)info.GetValue("StartIndex", typeof(int));
			m_endIndex = (int)info.GetValue("EndIndex", typeof(int));
			// The type is read as an int and cast back to the enum.
			m_modType = (V2DTextModificationType)info.GetValue("ModificationType", typeof(int));
			m_scale = (double)info.GetValue("Scale", typeof(double));
				
		}

		public virtual object Clone()
		{
			return new V2DTextModification(this);
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("DataVersion", m_DataVersion);
			
			info.AddValue("StartIndex", m_startIndex);
			info.AddValue("EndIndex", m_endIndex);
			info.AddValue("ModificationType",  m_modType);
			info.AddValue("Scale", m_scale);
		}

		public int	StartIndex { get { return m_startIndex; } }
		public int	EndIndex { get { return m_endIndex; } }
		public V2DTextModificationType	ModificationType { get { return m_modType; } }
		public double	Scale { get { return m_scale; } }

	}



	#endregion

	#region V2DTextModifier

	[Serializable]
	public class V2DTextModifier : ISerializable
	{
		private int m_DataVersion = 0;
		private V2DTextModificationList m_mods;

		public V2DTextModifier()
		{
			m_DataVersion = 0;
			m_mods = new V2DTextModificationList();
		}

		public V2DTextModifier(V2DTextModifier source)
		{
			m_DataVersion = source.m_DataVersion;
			// The list is duplicated through Copy, so the new modifier does not share its list
			// with the source.
			m_mods = (V2DTextModificationList)source.m_mods.Copy();
		}

		public V2DTextModifier(SerializationInfo info, StreamingContext context)
		{
			m_DataVersion = (int)info.GetValue("DataVersion", typeof(int));

			m_mods = (V2DTextModificationList)info.GetValue("Modifications", typeof(V2DTextModificationList));		
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("DataVersion", m_DataVersion);

			info.AddValue("Modifications", m_mods);
		}

		public V2DTextModificationList Modifications
		{
			get { return m_mods; }
		}

		/// <summary>
		/// ReScale is ignored here because it needs an explicit scale; every other type is added
		/// with 0.7, so AddModification(3, type) stores one entry covering index 3 to 3 with scale
		/// 0.7.
		/// </summary>
		public void AddModification(int index, V2DTextModificationType modificationType)
		{
			if(modificationType == V2DTextModificationType.ReScale)
				return;

			double scale = 0.7;
			
			AddModification(index, modificationType, scale);
		}

		public void AddModification(int index, V2DTextModificationType modificationType, double scale)
		{
			if(index < 0)
				throw(new BaseArgumentOutOfRangeException("index", "index is less than zero!"));

			// A scale near zero is refused whatever the modification type.
			if(Cad.CyMath.Util.NearZero(scale))
				throw(new BaseInvalidOperationException("scale parameter is 0.0! Scaling to zero is invalid!!"));
			
			V2DTextModification mod = new V2DTextModification(index, index, modificationType, scale);
			
			m_mods.Add(mod);
		}
	}

	#endregion
}
