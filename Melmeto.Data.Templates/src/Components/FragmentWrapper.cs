using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates.Renderer;
using Melmeto.PolicyProcessingEngine.Export;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// Provides base implementation for a template fragment that has an 
    /// editable content bit
    /// </summary>
    [Serializable]
    public abstract class FragmentWrapper : ReplaceableFragment, IFragment, IHaveId, ICloneable, IFragmentEditor, IComparable<FragmentWrapper>, ICopy<FragmentWrapper>, IProvideContainedFragments, IProvideContainedProperties, IFragmentWrapper, IHaveTemplateField, IFindFragmentOfType, IHasPayload
    {
        /// <summary>
        /// Holds the wrapped fragment; nearly every member forwards to it and falls back to a
        /// default when it is null.
        /// </summary>
        private ReplaceableFragment _fragment;

        /// <summary>
        /// Must override this.
        /// </summary>
        /// <returns></returns>
        public abstract override object Clone();


        /// <summary>
        /// Default Constructor
        /// </summary>
        public FragmentWrapper()
            : base()
        {
        }

        /// <summary>
        /// Create A New Fragment Wrapper
        /// </summary>
        /// <param name="part"></param>
        public FragmentWrapper(PartBase part)
            : base(part)
        {
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="other"></param>
        public FragmentWrapper(FragmentWrapper other)
            : base(other)
        {
        }

        /// <summary>
        /// Perform copying to the fragment wrapper
        /// </summary>
        /// <param name="other"></param>
        protected override void InternalCopyFrom(object other)
        {
            // A non-wrapper argument arrives here as null, and CopyFrom then fails on reading its
            // Fragment.
            CopyFrom(other as FragmentWrapper);
        }

        /// <summary>
        /// Perform copying to the fragment wrapper
        /// </summary>
        /// <param name="other"></param>
        public void CopyFrom(FragmentWrapper other)
        {
            // copy any shared properties up the chain
            base.CopyFrom(other);

            // Update the current fragment with a (hopefully) copy of
            // the other fragment.
            this.Fragment = (other.Fragment == null) ? null : other.Fragment.Clone() as ReplaceableFragment;
        }

        /// <summary>
        /// Gets or sets the inner fragment to use.  The value
        /// returned here will be exposed through the template designers
        /// block content editor.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Browsable(false)]
        public virtual ReplaceableFragment Fragment
        {
            // Returns the stored reference itself, so changes made through it reach this wrapper's
            // fragment.
            get
            {
                return _fragment;
            }

            set
            {
                // Unhook the outgoing fragment first so it stops raising change notifications into
                // this wrapper once replaced.
                if (_fragment != null)
                {
                    _fragment.FragmentChanged -= OnFragmentChanged;
                }

                _fragment = value;

                // Only a non-null fragment is hooked up and given this wrapper's owner and
                // container; clearing to null skips both steps.
                if (_fragment != null)
                {
                    _fragment.FragmentChanged += OnFragmentChanged;
                    OnSetContainer();
                }

                // Raised on every assignment, including null and re-assigning the same fragment,
                // so listeners refresh either way.
                FireChanged();

            }
        }

        /// <summary>
        /// Gets or sets the insertable object of the contained fragment.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public override IInsertableObject InsertableObject
        {
            get
            {
                // With no inner fragment the wrapper has no insertable object, and setting one is
                // silently dropped.
                if (Fragment != null)
                    return Fragment.InsertableObject;
                return null;
            }
            set
            {
                if (Fragment != null)
                    Fragment.InsertableObject = value;
            }
        }

        /// <summary>
        /// Returns true if this fragment is constant (no randomisation or fields)
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public override bool IsConstant
        {
            get
            {
                // An empty wrapper renders nothing variable, so it counts as constant.
                return (Fragment == null) || Fragment.IsConstant;
            }
        }

        /// <summary>
        /// Get the HTML element ID for the fragment
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public string Id
        {
            get
            {
                // Id reads as null and writes are dropped while no fragment is held.
                if (Fragment != null)
                    return Fragment.Id;
                return null;
            }
            set
            {
                if (Fragment != null)
                    Fragment.Id = value;
            }
        }

        /// <summary>
        /// Text returned by the Fragment
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public string Text
        {
            get
            {
                if (Fragment != null)
                    return Fragment.Text;
                // A visible placeholder stands in for the text instead of null when nothing is
                // wrapped.
                return "(No fragment)";
            }
            set
            {
                if (Fragment != null)
                    Fragment.Text = value;
            }
        }

        /// <summary>
        /// True if the fragment contained in this fragment wrapper
        /// implimetns IFragmentEditor and has a smart tag.
        /// </summary>
        [Browsable(false)]
        public bool HasSmartTag
        {
            get
            {
                // False unless the inner fragment is itself an editor reporting a smart tag.
                return
                (
                    (Fragment != null) &&
                    (Fragment is IFragmentEditor) &&
                    (((IFragmentEditor)Fragment).HasSmartTag)
                );
            }
        }

        /// <summary>
        /// True if the smart tag of the contained fragment should show when
        /// placed onto a template.  This only works if the fragment 
        /// contained implimetns IFragmentEditor and returns true for 
        /// ShowSmartTagOnNew property.
        /// </summary>
        [Browsable(false)]
        public bool ShowSmartTagOnNew
        {
            get
            {
                return
                (
                    (Fragment != null) &&
                    (Fragment is IFragmentEditor) &&
                    (((IFragmentEditor)Fragment).ShowSmartTagOnNew)
                );
            }
        }

        /// <summary>
        /// Invokes the smart tag editor for the fragment style on the
        /// containing fragment wrapper.
        /// </summary>
        public DialogResult ShowSmartTag(int top, int left)
        {
            // Returns None when there is no editor to show, so callers can tell that no dialog
            // appeared.
            if ((Fragment != null) && (Fragment is IFragmentEditor))
            {
                return ((IFragmentEditor)Fragment).ShowSmartTag(top,left);
            }
            return DialogResult.None;
        }

        /// <summary>
        /// Invokes the smart tag editor for the fragment style on the
        /// containing fragment wrapper.
        /// </summary>
        public DialogResult ShowSmartTag()
        {
            if ((Fragment != null) && (Fragment is IFragmentEditor))
            {
                return ((IFragmentEditor)Fragment).ShowSmartTag();
            }
            return DialogResult.None;
        }

        /// <summary>
        /// Get the owning PartBase
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        public override PartBase Part
        {
            get
            {
                // The owning part is whatever the inner fragment holds; the wrapper keeps none of
                // its own.
                if (Fragment == null)
                    return null;
                return Fragment.Part;
            }
            set
            {
                if (Fragment != null)
                    Fragment.Part = value;
            }
        }

        /// <summary>
        /// Perform comparison against another fragment wrapper
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(FragmentWrapper other)
        {
            // A null argument sorts after this instance.
            if (other == null)
                return -1;
            // Only wrappers that both hold a fragment are compared by content; otherwise ordering
            // falls back to hash codes.
            if (Fragment != null && other.Fragment != null)
                return Fragment.CompareTo(other.Fragment);
            // Hash codes are compared directly, so values far apart keep a consistent order.
            return this.GetHashCode().CompareTo(other.GetHashCode());
        }

        /// <summary>
        /// Perform comparion against another fragment or fragment wrapper
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override int CompareTo(object obj)
        {
            // Anything that is not a wrapper becomes null here and so always returns -1.
            return CompareTo(obj as FragmentWrapper);
        }

        /// <summary>
        /// Final render pre-pass, allowing the fragment to gather any
        /// values post-render pre-write needed for writing to the 
        /// output stream
        /// </summary>
        public override void PreRenderFinal(RenderedImprint imprint)
        {
            if (Fragment != null)
                Fragment.PreRenderFinal(imprint);
        }

        /// <summary>
        /// Final render pass, writing contents to a final
        /// output stream for the post-render engines to 
        /// pick up.
        /// </summary>
        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            // The inner fragment renders before the separator, because the separator belongs at
            // its end.
            if (Fragment != null)
                Fragment.RenderFinal(writer, imprint);

            // Push the 'smart' separator out - Must be called last since it is
            // positioned at the end of the fragment that contains it.
            if (SmartSeparator != null)
                ConstantFragment.RenderTextWithStyle(writer, SmartSeparatorStyle, SmartSeparator);
        }

        /// <summary>
        /// Gets a list of properties that designers contained in this fragment
        /// expose.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public virtual DesignPropertyCollection ContainedProperties
        {
            get
            {
                // A fresh list is built on each call, so changing it never alters the inner
                // fragment.
                DesignPropertyCollection list = new DesignPropertyCollection();
                if (Fragment != null)
                {
                    // Add contained properties if they implement the interface
                    if (Fragment is IProvideContainedProperties)
                    {
                        list.AddRange(((IProvideContainedProperties)Fragment).ContainedProperties);
                    }
                }
                return list;
            }
        }

        #region IProvideContainedFragments Members

        /// <summary>
        /// Returns a list of fragments that are contained within this fragment
        /// </summary>
        [Browsable(false), XmlIgnore]
        public List<Fragment> ContainedFragments
        {
            get
            {
                // Empty when the inner fragment holds no child fragments; the wrapper itself never
                // appears in the list.
                List<Fragment> list = new List<Fragment>();
                if (Fragment is IProvideContainedFragments)
                {
                    // Add contained fragments if they implement the interface
                    list.AddRange(((IProvideContainedFragments)Fragment).ContainedFragments);
                }
                return list;
            }
        }

        /// <summary>
        /// Delete a fragment, if the content fragment has any fragments that we can delete.
        /// </summary>
        public void DeleteFragment(Fragment fragmentToDelete)
        {
            // Adds and deletes do nothing without error if the inner fragment cannot hold
            // children.
            if (Fragment is IProvideContainedFragments)
            {
                ((IProvideContainedFragments)Fragment).DeleteFragment(fragmentToDelete);
            }
        }

        /// <summary>
        /// Add a fragment, if the content fragment can hold fragments.
        /// </summary>
        public void AddFragment(Fragment fragmentToAdd)
        {
            if (Fragment is IProvideContainedFragments)
            {
                ((IProvideContainedFragments)Fragment).AddFragment(fragmentToAdd);
            }
        }

        #endregion

        #region IHaveTemplateField Members

        /// <summary>
        /// Gets the template field this fragment represents
        /// </summary>
        public TemplateField TemplateField
        {
            get
            {
                if (Fragment is IHaveTemplateField)
                {
                    return ((IHaveTemplateField)Fragment).TemplateField;
                }
                return null;
            }
        }

        #endregion

        #region IFindFragmentOfType Members

        /// <summary>
        /// Find a fragment of a certain type within this fragment
        /// </summary>
        /// <returns>A fragmet that matches the selected type</returns>
        public IFragment FindFragmentOfType(Type typeOfFragment)
        {
            // Returns null when no fragment is held.
            if (
                (Fragment != null) &&
                typeOfFragment.IsAssignableFrom(Fragment.GetType())
            )
            {
                return Fragment;
            }
            if (Fragment is IFindFragmentOfType)
            {
                // Falls through to the inner fragment's own search when the fragment itself is not
                // of the wanted type.
                IFragment foundFrag = ((IFindFragmentOfType)Fragment).FindFragmentOfType(typeOfFragment);
                if (foundFrag != null)
                {
                    return foundFrag;
                }
            }
            return null;
        }
        /// <summary>
        /// Find all fragment of a certain type within this fragment
        /// </summary>
        /// <returns>The fragments that match the selected type</returns>
        public List<IFragment> FindFragmentsOfType(Type typeofFragment)
        {
            List<IFragment> fragments = new List<IFragment>();
            // Unlike the single search, this one also accepts a null fragment and then returns an
            // empty list.
            if (typeofFragment.IsInstanceOfType(Fragment))
            {
                fragments.Add(Fragment);
            }
            if (Fragment is IFindFragmentOfType)
            {
                fragments.AddRange(((IFindFragmentOfType)Fragment).FindFragmentsOfType(typeofFragment));
            }
            return fragments;
        }

        #endregion

        /// <summary>
        /// Fragment has been added to a block or fragment container, update
        /// the parent fragment or block of the fragment
        /// </summary>
        protected override void OnSetContainer()
        {
            // The wrapper's own container is set up first, so the Owner passed down below is
            // already current.
            base.OnSetContainer();
            if (Fragment != null)
            {
                // The inner fragment sees this wrapper as its container, so events and lookups
                // from below pass through the wrapper.
                Fragment.Owner = Owner;
                Fragment.Container = this;
            }
        }

        /// <summary>
        /// Override to provide a user-friendly discription of the fragment that can be displayed
        /// in the template designers fragment list.
        /// </summary>
        public override string ToString()
        {
            // Return the fragment text
            if (Fragment != null)
                return Fragment.ToString();
            return "Uninitialized wrapper";
        }

        /// <summary>
        /// POST XML DESERIALISATION STEP
        /// You can override this method to handle any post deserialisation processing
        /// that you need to do when the object is created from an XML stream.
        /// </summary>
        public override void PostXmlSerialize()
        {
            // The cast assumes every wrapped fragment handles the post-deserialisation step; any
            // other type throws here.
            if (Fragment != null)
            {
                if (Fragment != null)
                    ((IHandlePostXmlSerialize)(Fragment)).PostXmlSerialize();
            }
            // The inner fragment finishes its fix-up before the base class runs its own.
            base.PostXmlSerialize();
        }

        /// <summary>
        /// Update a DOM enabled RTF file with the fragments contens.
        /// </summary>
        public override void UpdateDom(Melmeto.Data.DOM.Rtf.RtfDocument doc)
        {
            // Update base first
            base.UpdateDom(doc);

            // Nothing to update
            if (Fragment == null)
                return;

            // Send to child fragment
            if (Fragment != null)
                ((IUpdateRtfDom)(Fragment)).UpdateDom(doc);
        }

        /// <summary>
        /// Tag embedded payload onto this fragment
        /// </summary>
        public bool ExportPayload(IPayloadHandler payloadHandler)
        {
            // True when there is nothing to export, so an empty or payload-less wrapper never
            // blocks an export.
            return Fragment == null || !(Fragment is IHasPayload) || ((IHasPayload)Fragment).ExportPayload(payloadHandler);
        }

        /// <summary>
        /// Import embedded payload from this fragment
        /// </summary>
        public void ImportPayload(IPayloadHandler payloadHandler)
        {
            // Import is skipped silently when the inner fragment carries no payload.
            if ((Fragment != null) && (Fragment is IHasPayload))
            {
                ((IHasPayload)Fragment).ImportPayload(payloadHandler);
            }
        }

        /// <summary>
        /// Dispose the fragment
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // After the base is disposed, the wrapper unhooks and disposes the fragment it owns
            // and clears the field so a repeat dispose does nothing.
            base.Dispose(disposing);

            if (_fragment != null)
            {
                _fragment.FragmentChanged -= OnFragmentChanged;
                _fragment.Dispose();
                _fragment = null;
            }
        }
    }
}
