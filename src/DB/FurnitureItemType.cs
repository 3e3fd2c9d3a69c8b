/*
 * Sorts furniture into kinds: plain furniture, walls and floors, each workbench with its matching
 * Part member, and broader groups such as Illumination, Books and Plants.
 */
namespace DB
{
	public enum FurnitureItemType
	{
		None,
		Furniture,
		Decoration,
		Wall,
		Floor,
		WorkbenchGaming,
		WorkbenchCooking,
		WorkbenchFashion,
		WorkbenchComputer,
		WorkbenchGamingPart,
		WorkbenchCookingPart,
		WorkbenchFashionPart,
		WorkbenchComputerPart,
		WorkbenchConsolePart,
		WorkbenchPC,
		WorkbenchPCPart,
		WorkbenchBed,
		WorkbenchBedPart,
		Carpet,
		WorkbenchUnboxing,
		WorkbenchPostpoAudio,
		WorkbenchPostpoEdit,
		WorkbenchUnboxingPart,
		WorkbenchPostpoAudioPart,
		WorkbenchPostpoEditPart,
		WorkbenchChest,
		WorkbenchChestPart,
		Rest,
		Surfaces,
		Electronics,
		Appliances,
		Illumination,
		Entertainment,
		WallDeco,
		Other,
		Books,
		Plants
	}
}
