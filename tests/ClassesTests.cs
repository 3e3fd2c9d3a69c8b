using MelroTia.UI;
using Xunit;

public class ClassesTests
{
    // The network screens list their boxes in this order: each box goes after the ones that sort before or equal to it.
    [Fact]
    public void SortedListKeepsItemsInCompareOrder()
    {
        var list = new SortedList<int> { 3, 1, 2, 1 };
        Assert.Equal(new[] { 1, 1, 2, 3 }, list.ToArray());
        list.RemoveAll(x => x == 1);
        list.Add(0);
        Assert.Equal(new[] { 0, 2, 3 }, list.ToArray());
    }
}
