namespace Garsaza.Common.Setup
{
    /// <summary>
    /// Channel a customer's applications are deployed from; travels in the customer contract.
    /// </summary>
    public enum DeploymentChannel
    {
        Production = 0
    }
}
