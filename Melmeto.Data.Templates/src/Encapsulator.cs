/*
 * Wraps a fragment's rendered output in an HTML tag. When the writer is an HtmlTextWriter and a
 * tag is set, the constructor writes the tag's opening markup and Dispose writes its closing
 * markup, so a using block brackets the fragment's content. When the writer is also a
 * DesignVariantWriter, the tag is first adjusted for selection, editing and disabled state. The
 * fragment is then pushed on the writer's RenderingStack until Dispose pops it. While nested
 * fragments render, the enclosing ones stay on that stack, so each instance can ask whether an
 * ancestor is selected, disabled or the same content.
 */
using Melmeto.Data.Converters;
using Melmeto.Data.DOM.Html;
using System;

#pragma warning disable 1591

namespace Melmeto.Data.Templates
{
    public class Encapsulator : IDisposable
    {
        public IMelmetoTextWriter Writer { get; private set; }

        public Fragment Fragment { get; private set; }

        public HtmlTag Tag       { get; private set; }

        private FragmentStyle OverrideStyle { get; set; }

        public HtmlTextWriter  HtmlWriter   { get { return Writer as HtmlTextWriter;  } }

        public DesignVariantWriter DesignWriter
        {
            get
            {
                return Writer as DesignVariantWriter;
            }
        }

        public bool ShowRenderingAdornments
        {
            get
            {
                if (DesignWriter == null) return false;
                // Adornments show always, never, when the selection is anywhere inside this
                // fragment's contained fragments, or only when it is a direct contained fragment;
                // any other mode value reaches the throw below.
                switch (DesignWriter.AdornmentMode)
                {
                    case DesignVariantWriter.RenderAdornmentMode.AlwaysRender                   : return true;
                    case DesignVariantWriter.RenderAdornmentMode.NeverShow                      : return false;
                    case DesignVariantWriter.RenderAdornmentMode.ShowParentsDuringEditing       : return DeepEditing;
                    case DesignVariantWriter.RenderAdornmentMode.SpecificObjectDuringEditing    : return Editing;
                }
                throw new NotImplementedException();
            }
        }


        public bool Selected
        {
            get { return IsSelected(Fragment); }
        }

        public bool ParentSelected
        {
            get 
            { 
                if (DesignWriter == null) return false;
                // Adjust runs before Render pushes this fragment, so the stack holds only
                // enclosing fragments; this asks whether any ancestor, or a fragment it was cloned
                // from, is the selection.
                foreach(Fragment frag in DesignWriter.RenderingStack)
                {
                    if (IsSelected(frag)) return true;
                }
                return false;                
            }
        }

        public bool Editing
        {
            get { return IsEditing(Fragment, false); }
        }

        /// <summary>
        /// Selected object is an instance of some ProvideContainedFragments
        /// and this instance is somewhere in our containment hierarchy
        /// </summary>
        public bool DeepEditing
        {
            get { return IsEditing(Fragment, true);  }
        }

        public bool Disabled
        {
            get 
            {
                if (DesignWriter == null) return false;
                // With nothing selected, no fragment counts as disabled.
                if (DesignWriter.SelectedObject == null) return false;
                return IsDisabled(Fragment);
            }
        }

        public bool ParentDisabled
        {
            get
            {
                if (DesignWriter == null) return false;
                foreach(Fragment frag in DesignWriter.RenderingStack)
                {
                    if (IsDisabled(frag)) return true;
                }
                return false;                
            }
        }

        public bool FragmentHandled
        {
            get
            {
                if (DesignWriter == null) return false;
                // True when an entry on the stack is this fragment or any fragment along its
                // CloneOf chain, meaning an enclosing render of the same content is already in
                // progress.
                foreach (Fragment frag in DesignWriter.RenderingStack)
                {
                    if (MatchObjectAndClones(frag, Fragment)) return true;
                }
                return false;
            }
        }

        private bool MatchObjectAndClones(object testObject, Fragment fragment)
        {
            // Walks from fragment toward its origin. For example, if F2 is a clone of F1 and
            // testObject is F1, the first pass fails on F2 and the second matches F1. The walk
            // stops at null or at a CloneOf that is not a Fragment.
            while(fragment != null)
            {
                if (testObject == fragment) return true;
                fragment = fragment.CloneOf as Fragment;
            }

            return false;
        }

        private bool IsSelected(Fragment fragment)
        {
            if (DesignWriter ==  null) return false;
            return MatchObjectAndClones(DesignWriter.SelectedObject, fragment);
        }

        /// <summary>
        /// With lookDeep false, only the direct contained fragments are compared with the
        /// selection; with true, the search recurses into children that themselves contain
        /// fragments. Example: A contains B and B contains the selected C, so IsEditing(A,false) is
        /// false and IsEditing(A,true) is true.
        /// </summary>
        private bool IsEditing(object fragment, bool lookDeep)
        {
            if (DesignWriter == null) return false;

            IProvideContainedFragments cont = fragment as IProvideContainedFragments;

            if (cont != null)
            {
                foreach (Fragment child in cont.ContainedFragments)
                {
                    if (MatchObjectAndClones(DesignWriter.SelectedObject, child)) return true;

                    if (lookDeep && IsEditing(child, lookDeep)) return true;
                }
            }

            return false;
        }


        private bool IsDisabled(Fragment fragment)
        {
            if (IsSelected(fragment)) return false;
            // ParentSelected checks the rendering stack, not the argument, so any selected
            // ancestor of the fragment being rendered keeps the tested fragment enabled.
            if (ParentSelected) return false;
            if (IsEditing(fragment, true)) return false;

            return true;
        }

        /// <summary>
        /// Tag is kept only for an HTML writer, and Render writes the opening markup at once, so
        /// the instance must be disposed to emit the closing markup.
        /// </summary>
        public Encapsulator(Melmeto.Data.Converters.IMelmetoTextWriter writer, Fragment frag, HtmlTag tag)
        {
            this.Writer = writer;
            
            Fragment    = frag;

            if (this.HtmlWriter != null)
            {
                this.Tag    = tag;
            }

            Render();
        }

        public Encapsulator(Melmeto.Data.Converters.IMelmetoTextWriter writer, Fragment frag, string htmlTag)
        {
            this.Writer = writer;

            Fragment = frag;

            // A tag is built from the name only for a design writer; otherwise Tag stays null and
            // neither Render nor UnRender writes anything.
            if (this.DesignWriter != null)
            {
                Tag = new HtmlTag(htmlTag);
            }

            Render();
        }


        private void Adjust()
        {
            if (DesignWriter == null) return;

            // The selection style goes only on the outermost rendering of this content, so
            // repeated or cloned copies nested inside it are not highlighted again.
            if (Selected && !FragmentHandled)
            {
                OverrideStyle = DesignWriter.AdjustTagForSelection(Tag);
            }

            if (Editing || ShowRenderingAdornments)
            {
                DesignWriter.AdjustTagForEditing(Tag);
            }

            // Disabled styling is applied only at the outermost disabled fragment; disabled
            // fragments nested under it are left unadjusted.
            if (Disabled && !ParentDisabled)
            {
                DesignVariantWriter.AdjustTagForDisabled(Tag);
            }
        }

        private void Render()
        {
            if      (this.HtmlWriter == null)
            {
                return;
            }
            else if (this.Tag == null)
            {
                return;
            }

            // Adjust must run before the push so that FragmentHandled, ParentSelected and
            // ParentDisabled see only enclosing fragments.
            Adjust();

            this.HtmlWriter.BaseWriter.Write(Tag.OpeningHTML);

            if (DesignWriter != null)
                DesignWriter.RenderingStack.Push(Fragment);
        }

        private void UnRender()
        {
            // These guards match Render's, so a pop happens only when a push did and the stack
            // stays balanced.
            if (this.HtmlWriter == null)
            {
                return;
            }
            else if (this.Tag == null)
            {
                return;
            }

            // Pop removes whatever is on top, so nested encapsulators must be disposed innermost
            // first for each pop to remove its own fragment.
            if (DesignWriter != null)
                DesignWriter.RenderingStack.Pop();

            this.HtmlWriter.BaseWriter.Write(Tag.ClosingHTML);
        }

        public void Dispose()
        {
            UnRender();
        }
    }
}

#pragma warning restore 1591
