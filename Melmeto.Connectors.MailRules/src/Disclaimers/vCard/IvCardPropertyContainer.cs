/*
 * Internal indexer that returns a vCard property object by its property name.
 */
using System;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
    internal interface IvCardPropertyContainer
    {
        vCardPropertyBase this[ String propertyName ] { get; }
    }
}
