namespace Cad.CyCore.Text
{
	using Cad.CyGUI.Drawing;

	/// <summary>
	/// Implements a 'TextVariable'.
	/// </summary>
	public class CoreTextVariable : TextVariable
	{
		/// <summary>
		/// Initialize a new instance of the <see cref="CoreTextVariable"/> class.
		/// </summary>
		/// <param name="key">
		/// The key of the object.
		/// </param>
		/// <param name="name">
		/// The name of the object.
		/// </param>
		public CoreTextVariable(string key, string name) : base(key, name)
		{
		}

		/// <summary>
		/// Gets the value of the 'TextVariable'.
		/// </summary>
		/// <param name="args">
		/// The <see cref="TextVariableArgs"/> providing additional data.
		/// </param>
		/// <returns>
		/// The value of the 'TextVariable'.
		/// </returns>
		public override string GetValue(TextVariableArgs args)
		{
			// Document data stays null unless the args are a CoreTextVariableArgs with a document,
			// so every document placeholder then falls through to the base value.
			DocumentData docData = null;
			CoreTextVariableArgs coreArgs = args as CoreTextVariableArgs;
			if (coreArgs != null)
			{
				if (coreArgs.Document != null)
				{
					docData = coreArgs.Document.Data;
				}
			}

			// Prepare view based data
			BView2D view2D=null;
			BView3D view3D=null;
			// The view map and its foil are both optional; without this chain a view without a
			// foil would throw instead of falling back.
			if ((coreArgs!=null)&&(coreArgs.View!=null)&&(coreArgs.View.ViewMap!=null)&&(coreArgs.View.ViewMap.ViewFoil!=null))
			{
				// At most one of these casts succeeds; a foil of any other type leaves both null.
				view2D=coreArgs.View.ViewMap.ViewFoil as BView2D;
				view3D=coreArgs.View.ViewMap.ViewFoil as BView3D;
			} // if

			// Keys are compared ordinally and case-sensitively, so "[$documentname]" does not
			// match and reaches the base implementation.
			if (string.Compare(this.internalKey, "[$DocumentName]") == 0)
			{
				if (docData != null)
				{
					return docData.Name;
				}
			}
			else if (string.Compare(this.internalKey, "[$DocumentLastEditDate]") == 0)
			{
				if (docData != null)
				{
					// ToString uses the current culture, so the text differs between machines with
					// different regional settings.
					return docData.LastEditDate.ToString();
				}
			}
			else if (string.Compare(this.internalKey, "[$DocumentLastEditDateOnly]") == 0)
			{
				if (docData != null)
				{
					// Date drops the time part, so only the short date shows, e.g. in the
					// culture's short format instead of date plus time.
					return docData.LastEditDate.Date.ToShortDateString();
				}
			}
			else if (string.Compare(this.internalKey, "[$DocumentLastEditUser]") == 0)
			{
				if (docData != null)
				{
					return docData.LastEditUser;
				}
			}
			else if (string.Compare(this.internalKey, "[$ViewName]") == 0)
			{
				if (view2D!=null)
				{
					return view2D.ViewName;
				}
				else if (view3D!=null)
				{
					return view3D.ViewName;
				} // if
			}					
			else if (string.Compare(this.internalKey, "[$ViewScale]") == 0)
			{
				if (view2D!=null)
				{
					// F0 rounds the scale to a whole number: a scale of 50.4 shows as "1 : 50",
					// 99.6 as "1 : 100".
					return string.Format("1 : {0:F0}", view2D.Scale);
				}
				else if (view3D!=null)
				{
					// A 3D view has no fixed scale, so a fixed marker text is returned instead of
					// a number.
					return "n/a";
				} // if
			} // if
	
			// Call base function
			return base.GetValue (args);
		}
	}
}
