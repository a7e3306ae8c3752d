// Part of the phone stand-in: reads the shown page as text, and finds what a tap or a typed text is for.
using System.Text;
using Microcharts.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PodoDevice;

static class Screen
{
    record Node(Element Element, bool Visible, ListView List, int Row, Cell Cell);

    static IEnumerable<Node> Walk(Element element, bool visible, ListView list = null, int row = -1, Cell cell = null)
    {
        if (element is VisualElement visual)
        {
            visible &= visual.IsVisible && visual.Opacity > 0;
        }
        yield return new Node(element, visible, list, row, cell);
        IEnumerable<(Element, ListView, int, Cell)> children = ((IElementController)element).LogicalChildren.Select(child => (child, list, row, cell));
        if (element is ListView listView)
        {
            var items = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            children = Enumerable.Range(0, items.Count).Select(i => ((Element)items[i], listView, i, items[i]));
            if (listView.Header is View header)
            {
                children = Enumerable.Prepend(children, (header, list, row, cell));
            }
        }
        foreach (var (child, childList, childRow, childCell) in children.ToList())
        {
            var content = child is ViewCell viewCell ? viewCell.View : child;
            if (content != null)
            {
                foreach (var node in Walk(content, visible, childList, childRow, childCell))
                {
                    yield return node;
                }
            }
        }
    }

    static bool HasTap(Element element) => element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    static string FileName(Image image) => (image.Source as FileImageSource)?.File;

    static string NameOf(Element element) => element == null ? "" : element.StyleId ?? NameOf(element.Parent);

    static string Text(Element element) => element switch
    {
        Label label => label.Text,
        Button button => button.Text,
        Image image => FileName(image),
        _ => null
    };

    static string Line(Element element) => element switch
    {
        Label label => label.Text,
        Entry entry => $"[{NameOf(entry)}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}]",
        Button button => $"<{button.Text}>" + (button.IsEnabled ? "" : " (disabled)"),
        Image image when HasTap(image) => $"({image.StyleId})",
        Image image => FileName(image),
        ActivityIndicator indicator => indicator.IsRunning ? "..." : null,
        ChartView chart when chart.Chart != null => "chart: " + string.Join(" | ", chart.Chart.Entries.Select(e => $"{e.Label} {e.ValueLabel}")),
        _ => null
    };

    public static string Alert(AlertArguments alert) =>
        $"ALERT {alert.Title}: {alert.Message} [{(alert.Accept != null ? alert.Accept + "/" : "")}{alert.Cancel}]\n";

    public static string Print(Page page)
    {
        var screen = new StringBuilder($"== {page?.GetType().Name}\n");
        if (page == null)
        {
            return screen.ToString();
        }
        foreach (var item in page.ToolbarItems)
        {
            screen.AppendLine($"<{item.Text}>");
        }
        var rowTexts = new List<string>();
        var marked = false;
        (ListView, int) row = (null, -1);
        void EndRow()
        {
            if (row.Item1 != null && rowTexts.Count > 0)
            {
                screen.AppendLine("- " + string.Join(" | ", rowTexts) + (marked ? " *" : ""));
            }
            rowTexts.Clear();
            marked = false;
        }
        foreach (var node in Walk(page, true).Where(n => n.Visible))
        {
            if ((node.List, node.Row) != row)
            {
                EndRow();
                row = (node.List, node.Row);
            }
            if (node.List == null)
            {
                var line = Line(node.Element);
                if (!string.IsNullOrEmpty(line))
                {
                    screen.AppendLine(line);
                }
            }
            else if (node.Element is Label or Button && !string.IsNullOrEmpty(Text(node.Element)))
            {
                rowTexts.Add(Text(node.Element));
            }
            else if (node.Element is Layout<View> box && box.Children.Count == 0 && box.BackgroundColor != Color.Default)
            {
                marked = true;
            }
        }
        EndRow();
        return screen.ToString();
    }

    static Node Find(Page page, string target, bool alertOpen)
    {
        if (alertOpen)
        {
            Console.WriteLine("phone: an alert is open, answer it first");
            return null;
        }
        var matches = Walk(page, true).Where(n => n.Element.StyleId == target || Text(n.Element) == target).ToList();
        var node = matches.FirstOrDefault(n => n.Visible) ?? matches.FirstOrDefault();
        if (node == null)
        {
            Console.WriteLine($"phone: there is no {target} on this page");
        }
        else if (!node.Visible)
        {
            Console.WriteLine($"phone: {target} is hidden");
        }
        else if (node.Element is VisualElement { IsEnabled: false })
        {
            Console.WriteLine($"phone: {target} is disabled");
        }
        else
        {
            return node;
        }
        return null;
    }

    public static bool Tap(Page page, string target, bool alertOpen)
    {
        if (!alertOpen && page.ToolbarItems.FirstOrDefault(t => t.Text == target) is IMenuItemController item)
        {
            item.Activate();
            return true;
        }
        var node = Find(page, target, alertOpen);
        if (node == null)
        {
            return false;
        }
        if (node.Element is Button button)
        {
            button.SendClicked();
            return true;
        }
        for (var element = node.Element; element != null && element != node.Cell && element is not Page; element = element.Parent)
        {
            if (HasTap(element))
            {
                ((View)element).GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped((View)element);
                return true;
            }
        }
        if (node.List != null)
        {
            node.List.NotifyRowTapped(node.Row, node.Cell);
            return true;
        }
        Console.WriteLine($"phone: nothing happens when {target} is tapped");
        return false;
    }

    public static bool Type(Page page, string target, string text, bool alertOpen)
    {
        var node = Find(page, target, alertOpen);
        var entry = node == null ? null : Walk(node.Element, true).Select(n => n.Element).OfType<Entry>().FirstOrDefault();
        if (node != null && entry == null)
        {
            Console.WriteLine($"phone: {target} takes no text");
        }
        if (entry == null)
        {
            return false;
        }
        entry.Text = text;
        return true;
    }
}
