/*
 * Value holder for one template action that TemplateConfigWriter.LoadTemplateActions reads; a
 * field keeps its default when its element is absent.
 */
using System;

namespace Melmeto.TemplateEditor.Templates
{
    public struct TemplateAction
    {
        public string Action { get; set; }

        public string Name { get; set; }

        public Guid ID { get; set; }

        public string Category { get; set; }

        public string NewName { get; set; }

        public string NewCategory { get; set; }
    }
}
