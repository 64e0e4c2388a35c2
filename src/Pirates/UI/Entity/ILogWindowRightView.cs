/*
 * Contract for the right log panel: three labels, a factory for ILogWindowRightItemView, and
 * destroy, hide and show.
 */
namespace Pirates.UI.Entity
{
	public interface ILogWindowRightView
	{
	    string KeyLabel { get; set; }
	    string TypeLabel { get; set; }
	    string ValueLabel { get; set; }

	    ILogWindowRightItemView CreateItem();

	    void Destroy();
	    void Hide();
	    void Show();
	}
}
