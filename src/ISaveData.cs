/// <summary>
/// An entry of SaveGameManager: GetData is written as JSON, SetData gets that text back (null when
/// nothing was saved).
/// </summary>
public interface ISaveData
{
    object GetData();
    void RegisterSaveData();
    void SetData(string data);
}
