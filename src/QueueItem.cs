/// <summary>
/// Pairs an integer identifier with an image name.
/// </summary>
public class QueueItem{
    public int uniqueIdentifier;
    public string imageName;

    public QueueItem(int id, string name)
    {
        uniqueIdentifier = id;
        imageName = name;
    }
}
