namespace DorlevelServicesHealthCheckClasses
{
    /// <summary>
    /// Body of a health endpoint's answer.
    /// </summary>
    public class HealthCheckResult
    {
        public bool IsSuccessful { get; set; }
    }
}
