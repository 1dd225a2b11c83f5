namespace MELMETIX.ADONET.Core.Data.Tables.InitializationStrategies
{
    /// <summary>
    /// How a table is built from objects; without a rows strategy the table gets columns only.
    /// </summary>
    public class DataTableInitializationStrategy
    {
        public DataTableInitializationStrategy(GenerateColumnsFromObjectProperties columnsStrategy,
            GenerateRowsFromObjectProperties rowsStrategy)
        {
            ColumnsStrategy = columnsStrategy;
            RowsStrategy = rowsStrategy;
        }

        public GenerateColumnsFromObjectProperties ColumnsStrategy { get; }

        public GenerateRowsFromObjectProperties RowsStrategy { get; }
    }
}
