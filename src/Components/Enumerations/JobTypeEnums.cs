/*
 * Character job kinds, with fixed numeric values 0, 1 and 2.
 */
namespace Components.Enumerations
{
    public enum JobTypeEnums
    {
        Warrior = 0,
        Wizard = 1,
        Taos = 2
    }
}
