/*
 * Updates a binding from a named property on a given instance.
 */
namespace MVC.Bindings
{
    public interface IBinding { 
  	void Update(object instance, string property);
    }

}
