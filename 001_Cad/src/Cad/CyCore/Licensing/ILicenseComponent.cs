/*
 * License state contract: application id, licensed and trial status, days left, and an
 * int-returning license file reader.
 */
namespace Cad.CyCore.Licensing
{
	public interface ILicenseComponent
	{
		string ApplicationID { get; }
		bool IsLicensed { get; }
		bool TrialExpired { get; }
        int TrialDaysLeft { get; }
		int ReadLicenseFile(string path);
	}
}
