namespace Cad.CyCore.Grids
{
	public enum FieldState
	{
	    /// <summary>
		/// Cell has no data...
		/// </summary>
		None,
		/// <summary>
		/// Valid and the invalid states are set apart from None, which means no data.
		/// </summary>
		Valid,
		AutoInvalid,
		UserInvalid,
		UserBlocked
	}
}
