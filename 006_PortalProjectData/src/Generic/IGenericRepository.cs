using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace PortalProject.Data.Generic
{
    /// <summary>
    /// Local store of one entity. Add and Update answer an empty string, or the error's text when
    /// the row could not be written.
    /// </summary>
    public interface IGenericRepository<T> where T : class, new()
    {
        string Add(T entidade);
        string Update(T entidade);
        void Delete(T entidade);
        void DeletaAll();
        IEnumerable<T> GetAll();
        IEnumerable<T> Find(Expression<Func<T, bool>> filtro);
    }
}
