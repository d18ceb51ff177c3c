// Told when a tab of a UITab under it is tapped.
public interface UITabClickListener
{
    void onClickTab(UITabItem item);
}
