/*
 * Contract for the left log panel: three labels, a factory for ILogWindowLeftItemView, and show,
 * hide and destroy.
 */
namespace Pirates.UI.Entity
{
	public interface ILogWindowLeftView
	{
	    string KeyLabel { get; set; }
	    string TypeLabel { get; set; }
	    string ValueLabel { get; set; }

	    ILogWindowLeftItemView CreateItem();
	    void Destroy();
	    void Show();
	    void Hide();
	}
}
