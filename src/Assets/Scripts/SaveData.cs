// The base of the records that UserData.Update and Select keep in the DB.
public class SaveData
{
}
