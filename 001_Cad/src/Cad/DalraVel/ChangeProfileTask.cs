namespace Cad.DalraVel.Tasks
{
	/// <summary>
	/// The switch to another profile. Put into the serialization context while objects are read again,
	/// it names the file that replaces the one an object stored.
	/// </summary>
	public class ChangeProfileTask
	{
		public ChangeProfileTask(string fileName)
		{
			FileName = fileName;
		}

		public string FileName { get; }
	}
}
