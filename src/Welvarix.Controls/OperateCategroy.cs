/*
 * Lists operation kinds: adding or editing a category or file, or none.
 */
namespace Welvarix.Controls
{
    public enum OperateCategroy
    {
        AddCategory,
        EditCategory,
        AddFile,
        EditFile,
        None
    }
}
