// What the phone tells of itself.
public interface IPhoneStatus
{
	string Account { get; }
	bool IsRooted { get; }
	string InternalPath { get; }
}
