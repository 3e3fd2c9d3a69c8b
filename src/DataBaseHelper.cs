// Helpers over the game database; StoreCatalogue imports it with using static and calls nothing on it.
public static class DataBaseHelper
{
}
