// Stand-in for InsERT nexo's Sfera API (namespaces InsERT.Mox.*), written from the calls in
// NexoHelper only so that it builds; never run here, since nexo is not on these machines.
using System.Collections.Generic;
using InsERT.Mox.Validation;

namespace InsERT.Mox.Product
{
    public enum ProductId { Subiekt }
}

namespace InsERT.Mox.ObiektyBiznesowe
{
    public interface IObiektBiznesowy
    {
        bool Zapisz();
        void Odblokuj();
    }
}

namespace InsERT.Mox.BusinessObjects
{
    public interface IBusinessObject
    {
        IEnumerable<ITypedDataErrorInfo> InvalidData { get; }
    }

    public interface IGetUnitOfWork
    {
        IUnitOfWork UnitOfWork { get; }
    }

    public interface IUnitOfWork
    {
        IEnumerable<object> Participants { get; }
    }
}

namespace InsERT.Mox.Validation
{
    public interface ITypedDataErrorInfo
    {
        IEnumerable<string> Errors { get; }
        IEnumerable<string> MemberErrors { get; }
    }
}
