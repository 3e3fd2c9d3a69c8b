/*
 * Contract for a named table: clean it, parse lines through an int translator array, format its
 * data, finish loading and report whether it is read-only.
 */
namespace DB
{
	public interface IDAOTable
	{
		void Clean();
		string GetName();

		int FillTranslator(string campos, int[] translator);

		void AddParseData(string lineData, int[] translator, int numberOfFields);

		string FormatData();

		void FinishLoad();

		bool IsReadOnly();
	}
}
