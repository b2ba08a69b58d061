/*
 * Identifies which popup to show, such as stage clear, red packet or step supply.
 */
namespace Fruit
{
    public enum PopupType
    {
        StageClear,
        Congratulation,
        Online,
        RedPack,
        FreeStep,
        SupplyStep,
        SupplyBomb,
    }
}
