/*
 * Finds which directory fields the templates in a policy object use and asks the categorizer to
 * cache each one. The generic entry point over a PPEObject sends each property by its type code.
 * Object values that implement ISupportCachedProperties make their own requests. String values are
 * parsed as templates only when they hold curly fields. Each template's imprint lists the
 * properties it uses, and each is mapped to a directory field. A TemplateHolder is handled as its
 * gallery entry cast to a template. Every method throws on a null categorizer and skips a null
 * target.
 */
using System;

using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules
{
  public static class CachedPropertiesHelper
  {
    public static void RequestCachedProperties<T>(Categorizer categorizer, PPEObject instance) where T : Template, new()
    {
      if (categorizer == null)
      {
        throw new ArgumentNullException("categorizer");
      }

      if (instance == null)
      {
        throw new ArgumentNullException("instance");
      }

      foreach (PPEProperty property in instance.Properties.Values)
      {
        // Only Object and String type codes lead anywhere; numbers, booleans and a null property
        // type (TypeCode.Empty) are skipped.
        switch (Type.GetTypeCode(property.Type))
        {
          case TypeCode.Object:
            // A value that does not implement ISupportCachedProperties becomes null through the as
            // cast, and the overload then ignores it.
            RequestCachedProperties(categorizer, property.Value as ISupportCachedProperties);
            break;
          case TypeCode.String:
            RequestCachedProperties<T>(categorizer, (string)property.Value);
            break;
        }
      }
    }

    public static void RequestCachedProperties(Categorizer categorizer, ISupportCachedProperties supportProperties)
    {
      if (categorizer == null)
      {
        throw new ArgumentNullException("categorizer");
      }

      if (supportProperties != null)
      {
        supportProperties.RequestCachedProperties(categorizer);
      }
    }

    public static void RequestCachedProperties<T>(Categorizer categorizer, string value) where T : Template, new()
    {
      if (categorizer == null)
      {
        throw new ArgumentNullException("categorizer");
      }

      // Text without curly fields is not parsed, so plain strings cost no template construction.
      if (TemplateHelper<T>.HasCurlyFields(value))
      {
        RequestCachedProperties(categorizer, TemplateHelper<T>.ConstructTemplateFromTextString(value));
      }
    }

    public static void RequestCachedProperties(Categorizer categorizer, Template template)
    {
      if (categorizer == null)
      {
        throw new ArgumentNullException("categorizer");
      }

      if (template != null)
      {
        // The imprint's UsedProperties gives one reflection PropertyInfo for each field the
        // template refers to; each is turned into its directory attribute name and requested
        // separately.
        Imprint imprint = template.CreateImprint();
        foreach (System.Reflection.PropertyInfo usedProperty in imprint.UsedProperties)
        {
          categorizer.RequestCachedProperty(Melmeto.Data.Templates.Renderer.RenderPropertiesHelpers.GetADFieldFrom(usedProperty));
        }
      }
    }

    public static void RequestCachedProperties(Categorizer categorizer, Melmeto.Common.Gallery.Feature.TemplateHolder holder)
    {
      if (categorizer == null)
      {
        throw new ArgumentNullException("categorizer");
      }

      if (holder != null)
      {
        // A gallery entry that is not a Template becomes null and is skipped.
        RequestCachedProperties(categorizer, holder.GalleryEntry as Template);
      }
    }
  }
}
