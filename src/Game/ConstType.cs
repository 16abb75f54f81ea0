/*
 * Constant keys numbered from 1: energy cap, energy recovery seconds, bank capacity.
 */
namespace Game
{
    public enum ConstType
    {
        energy_max_number = 1,
        energy_recover_seconds = 2,
        bank_capacity = 3,
    }
}
