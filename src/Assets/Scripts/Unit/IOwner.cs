// Something a unit owns, such as a weapon.
public interface IOwner
{
    Unit Owner { get; set; }
}
