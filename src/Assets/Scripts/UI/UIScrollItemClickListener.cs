// Told when a scroll item under it is tapped.
public interface UIScrollItemClickListener
{
    void onClickScrollItem(UIScrollItem item);
}
