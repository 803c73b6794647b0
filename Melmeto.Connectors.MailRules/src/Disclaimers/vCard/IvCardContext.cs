/*
 * Gives vCard renderers the output writer, string value resolution and typed raw value lookup.
 */
using System;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
    public interface IvCardContext
    {
        vCardWriter Writer { get; }
        String ResolveValue( String value );
        T GetRawValue<T>( String value );
    }
}
