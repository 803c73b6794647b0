using System;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// The markup of an HTML part seen as a part of its own: the designers build a template's default
    /// HTML through it. Fragments added here (also those CreateFragment attaches) go into the HTML part,
    /// in order, and belong to it.
    /// </summary>
    [Serializable]
    public class HtmlMarkupPart : HtmlPart
    {
        private readonly HtmlPart _htmlPart;

        public HtmlMarkupPart(HtmlPart htmlPart)
        {
            _htmlPart = htmlPart;
            Fragments = htmlPart.Fragments;
            PartChanged += delegate
            {
                foreach (ReplaceableFragment fragment in Fragments)
                {
                    if (fragment.Part == this)
                        fragment.Part = _htmlPart;
                }
                _htmlPart.FirePartChanged();
            };
        }

        public override TemplateDesigner Designer
        {
            get { return _htmlPart.Designer; }
            set { _htmlPart.Designer = value; }
        }

        public override void OnFragmentChanged(IFragment fragment)
        {
            _htmlPart.OnFragmentChanged(fragment);
        }

        public override object Clone()
        {
            return new HtmlMarkupPart(_htmlPart);
        }
    }
}
