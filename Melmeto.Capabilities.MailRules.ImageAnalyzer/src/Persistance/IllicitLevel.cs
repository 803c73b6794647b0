/*
 * Maps one row of an illicit-level lookup table through XPO, holding an integer key and a name of
 * at most 20 characters.
 */
using DevExpress.Xpo;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance
{
    public class IllicitLevel : XPLiteObject
    {
        int fID;
        [Key]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue("ID", ref fID, value); }
        }
        /// <summary>
        /// The member carries a trailing underscore because a member cannot share its class's name.
        /// Persistent keeps the column named IllicitLevel.
        /// </summary>
        string fIllicitLevel_;
        [Size(20)]
        [Persistent("IllicitLevel")]
        public string IllicitLevel_
        {
            get { return fIllicitLevel_; }
            set { SetPropertyValue("IllicitLevel_", ref fIllicitLevel_, value); }
        }
        public IllicitLevel(Session session)
            : base(session)
        {
        }
    }
}
