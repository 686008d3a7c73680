/*
 * Visitor with Visit overloads for Person, PersonnelT and Customer.
 */
namespace ALTENOR.Data.Business
{
    public interface IPersonVisitor
    {
        void Visit(Person person);

        void Visit(PersonnelT personnel);

        void Visit(Customer customer);
    }
}
