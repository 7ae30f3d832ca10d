/*
 * Enumerates the outcomes a licence or trial check can report.
 */
using Microsoft.Win32;
using System.Security.Cryptography;

namespace zalrador.protect
{
	public enum ProtectionStatus
	{
		TrialPeriodRunning,
		TrialExpired,
		Licenced,
		ErrorFindingKey,
		ErrorProcessingKey,
		EMailBlackList
	}
	
}
