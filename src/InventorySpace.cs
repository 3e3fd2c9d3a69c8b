/*
 * Names the places an inventory item can be kept, from the bag and home to workbench slots,
 * drones, storage, wallet and fridge.
 */
	public enum InventorySpace
	{
		Bag,
		HomeSpace,
		WorkbenchGaming,
		WorkbenchDressing,
		WorkbenchCooking,
		WorkbenchConsole,
		CurrentDressing,
		Drones,
		WorkbenchComputer,
		Ordered,
		WorkbenchDressingLooks,
		Storage,
		DroneHousing,
		DroneFeature,
		CurrentRecipe,
		Wallet,
		Fridge,
		WorkbenchUnused,
		FurnitureUnused,
		NONE
	}
