namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    /// <summary>
    /// Element indicating the replacement of a subject line in the pipeline
    /// </summary>
    public class ReplaceSubjectElement : ModifyMessageElement
    {
        public ReplaceSubjectElement(string oldSubject, string newSubject)
        {
            // Strings are immutable, so storing them as given keeps the old and new subjects
            // fixed.
            this.OldSubject = oldSubject;
            this.NewSubject = newSubject;
        }

        public string OldSubject { get; private set; }

        public string NewSubject { get; private set; }
    }
}
