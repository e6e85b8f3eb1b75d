/// <summary>
/// Callbacks for a content's creation, deletion or change, given its native ID and property array.
/// </summary>
public interface IVepUpdate
{
	unsafe int OnChangeContentCreateUpdate(char* contentID, int sizeProps, tagCDB_PROPERTY* pPropertyList);
	unsafe int OnChangeContentDeleteUpdate(char* contentID);
	unsafe int OnChangeContentUpdate(char* contentID, int sizeProps, tagCDB_PROPERTY* pPropertyList);
}
