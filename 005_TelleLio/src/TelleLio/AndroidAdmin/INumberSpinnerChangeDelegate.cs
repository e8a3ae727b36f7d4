/*
 * Callback reporting a changed number together with the reference id it belongs to.
 */
namespace TelleLio.AndroidAdmin
{
    public interface INumberSpinnerChangeDelegate
    {
        void NumberChanged(long pObjRefId, long pNumber);
    }
}
