/*
 * Three cached condition states; Unknown is the zero value, so a default-initialised state reads
 * as Unknown.
 */
namespace Melmeto.Connectors.MailRules
{
	public enum ConditionCacheState
	{
		Unknown,
		Met,
		NotMet
	}
}
