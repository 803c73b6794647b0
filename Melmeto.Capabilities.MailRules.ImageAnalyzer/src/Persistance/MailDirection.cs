/*
 * Maps one row of a mail-direction lookup table through XPO, holding an integer key and a
 * direction label of at most 25 characters, stored in a column of the same name.
 */
using DevExpress.Xpo;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance
{
    public class MailDirection : XPLiteObject
    {
        int fID;
        [Key]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue("ID", ref fID, value); }
        }
        string fDirection;
        [Size(25)]
        public string Direction
        {
            get { return fDirection; }
            set { SetPropertyValue("Direction", ref fDirection, value); }
        }
        public MailDirection(Session session)
            : base(session)
        {
        }
    }
}
