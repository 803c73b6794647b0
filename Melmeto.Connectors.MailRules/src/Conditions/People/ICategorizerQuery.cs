using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Conditions.People
{
    /// <summary>
    /// Asked by DirectoryCondition, per user, whether the user is to be looked up in the directory.
    /// </summary>
    public interface ICategorizerQuery
    {
        bool CategorizeUser(MailUser user);
    }
}
