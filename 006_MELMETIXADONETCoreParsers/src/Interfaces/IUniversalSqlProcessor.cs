using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.ADONET.Core.Models.SqlParser.Criterias;

namespace MELMETIX.ADONET.Core.Interfaces
{
    /// <summary>
    /// Turns a parsed statement into a service's own query form.
    /// </summary>
    public interface IUniversalSqlProcessor<T>
    {
        IUniversalSqlOperationConverter OperationConverter { get; }

        T Process(SelectClause select);
    }

    /// <summary>
    /// Gives the format template of an operator in the target query form.
    /// </summary>
    public interface IUniversalSqlOperationConverter
    {
        string ConvertSimpleOperation(CriteriaOperator @operator);

        string ConvertComplexOperation(ComplexCriteriaOperator @operator);
    }
}
