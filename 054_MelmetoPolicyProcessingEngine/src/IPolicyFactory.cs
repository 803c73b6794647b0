namespace Melmeto.PolicyProcessingEngine
{
}
