using System;
using System.Collections.Generic;
using System.Reflection;
using Melmeto.Data.Converters;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// The fragments compiled templates hand back to the interpretive renderer: the compiler keeps
    /// each under a number, and the generated Render method renders it with a RenderedImprint
    /// that carries the compiled imprint's message, sender and recipient.
    /// </summary>
    public static class CompiledFragments
    {
        private static readonly List<Fragment> _fragments = new List<Fragment>();

        // The context a RenderedImprint looks values up with, copied from a compiled imprint that has it.
        private static readonly string[] ContextProperties = { "User", "Message", "Envelope", "Recipient", "SmtpAddress", "Operation", "PreviewUserDN" };

        public static int Register(Fragment fragment)
        {
            lock (_fragments)
            {
                _fragments.Add(fragment);
                return _fragments.Count - 1;
            }
        }

        public static void Render(Imprint imprint, IMelmetoTextWriter output, int key)
        {
            Fragment fragment;
            lock (_fragments)
                fragment = _fragments[key];
            RenderedImprint rendered = imprint as RenderedImprint ?? CreateRenderedImprint(imprint);
            fragment.PreRenderFinal(rendered);
            fragment.RenderFinal(output, rendered);
        }

        private static RenderedImprint CreateRenderedImprint(Imprint imprint)
        {
            RenderedImprint rendered = new RenderedImprint();
            rendered.RenderMode = RenderedImprint.RenderModeEnum.Final;
            foreach (string name in ContextProperties)
            {
                PropertyInfo from = imprint.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                PropertyInfo to = typeof(RenderedImprint).GetProperty(name);
                if (from == null || !from.CanRead || to == null || !to.CanWrite || from.GetIndexParameters().Length > 0
                    || !to.PropertyType.IsAssignableFrom(from.PropertyType))
                    continue;
                object value = from.GetValue(imprint, null);
                if (value != null)
                    to.SetValue(rendered, value, null);
            }
            return rendered;
        }
    }
}
