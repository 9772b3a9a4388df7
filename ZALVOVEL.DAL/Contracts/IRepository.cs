/*
 * CRUD contract for T; callers compose queries on GetAll's IQueryable, and Delete takes either a
 * model or an id.
 */
using System.Linq;

namespace ZALVOVEL.DAL.Contracts
{
    public interface IRepository<T>
    {
        void Add(T model);
        IQueryable<T> GetAll();
        T GetById(int id);
        void Update(T model);
        void Delete(T model);
        void Delete(int id);
    }
}
