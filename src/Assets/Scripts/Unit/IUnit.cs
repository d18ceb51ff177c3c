// A role of Unit; nothing calls through it.
public interface IUnit
{
}
