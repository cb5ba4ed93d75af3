using UnityEngine;
using Xunit;

public class MetricTests
{
    [Fact]
    public void CurrentRejectsAnOutOfRangeValueAndKeepsTheLastGoodOne()
    {
        Metric metric = new Metric(0, 10);
        metric.Current = 2.5f;
        Assert.Equal(0.25f, metric.Percentage);

        Assert.Throws<UnityException>(() => metric.Current = 11);
        Assert.Equal(2.5f, metric.Current);

        metric.Current = 10;
        Assert.Equal(1f, metric.Percentage);
    }
}
