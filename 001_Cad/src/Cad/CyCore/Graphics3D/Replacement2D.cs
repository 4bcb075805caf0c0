namespace Cad.CyCore.Graphics3D
{
	using System;
	using Cad.CyGUI.Drawing;
	using Cad.CyCore.Collections;
	using Cad.CyCore.V2D;
	using Hatchures;
	using Cad.CyMath;
	using Cad.CyUtil;


	/// <summary>
	/// Summary description for Replacement2D.
	/// </summary>
	[Serializable]
	public class Replacement2D : IDisposable
	{
		#region Private Members
		private readonly V2DObjectList v2dObjects;
		private bool disposed;
		#endregion Private Members

		/// <summary>
		/// the method Replacement2D.
		/// </summary>
		/// <param name="v2DObjects">the parameter v2DObjects.</param>
		public Replacement2D(V2DObjectList v2DObjects)
		{
			if (v2DObjects == null)
				throw new BaseArgumentNullException("v2DObjects");
			// Copies the list itself but shares the objects with the caller, unlike the copy
			// constructor.
			this.v2dObjects = new V2DObjectList(v2DObjects.Count);
			if (v2DObjects.Count > 0)
				this.v2dObjects.AddRange(v2DObjects);
		}

		/// <summary>
		/// the method Replacement2D.
		/// </summary>
		/// <param name="source">the parameter source.</param>
		public Replacement2D(Replacement2D source)
		{
			if (source == null)
				throw new BaseArgumentNullException("source");
			if (source.v2dObjects != null)
			{
				v2dObjects = new V2DObjectList(source.v2dObjects.Count);
				// Deep copy: each object is cloned, and its line and fill properties are built new
				// so the copy never shares them with the source.
				foreach (V2DObject original in source.v2dObjects)
				{
					V2DObject copy = (V2DObject)original.Clone();
					if (original.LineProps != null)
						copy.LineProps = new LineProperties(original.LineProps);
					if (original.FillProps != null)
						copy.FillProps = new HatchFillProperties(original.FillProps);
					v2dObjects.Add(copy);
				}
			}
			else
				v2dObjects = new V2DObjectList();
		}
		/// <summary>
		/// the method Dispose.
		/// </summary>
		/// <param name="disposing">the parameter disposing.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					// Disposes the line and fill properties of every held object; the objects stay
					// in the list.
					foreach (V2DObject v2DObject in V2DObjects)
					{
						if (v2DObject != null)
						{
							if (v2DObject.LineProps != null)
								v2DObject.LineProps.Dispose();
							if (v2DObject.FillProps != null)
								v2DObject.FillProps.Dispose();
						}
					}
				}
				// Set even when disposing is false, so a later Dispose(true) does nothing.
				this.disposed = true;
			}
		}

		/// <summary>
		/// the methode Dispose.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// the methode CreateV2DObjectList.
		/// </summary>
		/// <returns>the return value.</returns>
		public V2DObjectList CreateV2DObjectList()
		{
			V2DObjectList resultList;
			if (v2dObjects?.Count > 0)
			{
				resultList = new V2DObjectList(v2dObjects.Count);
				// The caller gets copies from Copy() in a new list, so changes to the result do
				// not reach this object.
				resultList.AddRange(v2dObjects.Copy());
			}
			else
				resultList = new V2DObjectList();
			return resultList;
		}

		/// <summary>
		/// the method Transform.
		/// </summary>
		/// <param name="matrix">the parameter matrix.</param>
		public void Transform(Matrix4 matrix)
		{
			// Changes the held objects in place; null entries are skipped.
			foreach (V2DObject v2DObj in v2dObjects)
				v2DObj?.Transform(matrix);
		}

		#region Public Properties

		/// <summary>
		/// Gets the value of the V2DObjects.
		/// </summary>
		public V2DObjectList V2DObjects
		{
			get { return v2dObjects; }
		}
		#endregion Public Properties
	}
}
