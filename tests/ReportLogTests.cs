using System.IO;
using Xunit;

public class ReportLogTests
{
    [Fact]
    public void LogBufferKeepsTheNewestLinesInOrder()
    {
        CircularBuffer<string> logs = new CircularBuffer<string>(3);
        foreach (string line in new[] { "a", "b", "c", "d", "e" }) logs.Put(line);
        Assert.Equal(new[] { "c", "d", "e" }, logs.ToArray());
        logs.Clear();
        logs.Put("f");
        Assert.Equal(new[] { "f" }, logs.ToArray());
    }
}
