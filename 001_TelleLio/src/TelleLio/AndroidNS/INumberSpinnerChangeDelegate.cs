/*
 * Reports a spinner's new number together with the id of the object it belongs to.
 */
using System;
namespace TelleLio.AndroidNS
{
    public interface INumberSpinnerChangeDelegate
    {
        void NumberChanged(long pObjRefId, Int64 pNumber);
    }
}
