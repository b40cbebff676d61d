/*
 * Walks the validation errors of a business object and of the other business objects in its unit
 * of work. For each object, it visits the errors and member errors of every invalid-data entry.
 */
using InsERT.Mox.Validation;
using System.Linq;
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Mox.BusinessObjects;

namespace NexoHelper
{
    public static class NexoRozszerzenia
    {
        internal static void WypiszBledy(this IObiektBiznesowy obiektBiznesowy)
        {
            // The cast selects the IBusinessObject overload rather than calling this method again.
            WypiszBledy((IBusinessObject)obiektBiznesowy);

            // Excluding the object itself stops it being visited twice. The cast throws if the
            // object does not implement IGetUnitOfWork.
            foreach (IBusinessObject bo in ((IGetUnitOfWork)obiektBiznesowy).UnitOfWork.Participants.OfType<IBusinessObject>().Where(bo => bo != obiektBiznesowy))
            {
                WypiszBledy(bo);
            }
        }

        internal static void WypiszBledy(this IBusinessObject obiektBiznesowy)
        {
            foreach (var iTypedDataErrorInfo in obiektBiznesowy.InvalidData)
            {
                foreach (var error in iTypedDataErrorInfo.Errors)
                {
                }

                foreach (var memberErrors in iTypedDataErrorInfo.MemberErrors)
                {
                }
            }
        }
    }
}
