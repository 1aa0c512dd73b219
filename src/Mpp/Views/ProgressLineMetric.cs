namespace ValdeTra.Mpp
{
    /// <summary>
    /// The bar style codes of the task dates a bar or a progress line is measured from.
    /// </summary>
    public enum ProgressLineMetric
    {
        Metric_Project_Start = 35,
        Metric_Project_Finish = 36
    }
}
