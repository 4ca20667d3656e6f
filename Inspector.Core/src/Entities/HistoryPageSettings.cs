/*
 * Holds two saved strings for the history page state and its date state.
 */
using Common.EntitiesInfrastructure.Entities;

namespace Inspector.Core.Entities
{
    public class HistoryPageSettings : JsonEntity
    {
        public string HistoryPageStateString { get; set; }
        public string DateStateString { get; set; }
    }
}
