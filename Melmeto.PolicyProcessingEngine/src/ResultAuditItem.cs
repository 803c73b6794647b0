using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine
{
  /// <summary>
  /// Audit item that relates to the processing result
  /// </summary>
  public class ResultAuditItem : AuditItem
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    /// <param name="policyImplementation">The policy implementation</param>
    /// <param name="operation">The operation</param>
    public ResultAuditItem(PolicyImplementation policyImplementation, Operation operation)
      : base(policyImplementation)
    {
      // Set once here; the private setter keeps the operation fixed for the life of the item.
      Operation = operation;
    }

    /// <summary>
    /// Gets the operation
    /// </summary>
    public Operation Operation { get; private set; }
  }
}
