public class Equipment : Item
{
}
