/*
 * Two-value outcome flag; Failure is zero, so it is the default.
 */
namespace IntegracaoServicoRESTPortable
{
    public enum AcknowledgeType
    {
        Failure,
        Success
    }
}
