/*
 * Runs the Database helper against table pessoa. It clears the table, inserts two people and moves
 * Pedro to Olinda. It then prints the table through the three selection overloads, deleting Pedro
 * between the second and third, and closes the connection last.
 */
using System;
using System.Data;
using FormPrincipal;

class Program
{
    static void Main()
    {
        Database db = new Database();
        String[] fields = { "nome", "cidade" };

        // An empty condition removes every row, so each run starts from an empty table.
        db.deleteValues("pessoa", "");
        db.insertValues("pessoa", fields, new String[] { "Joana d'Arc", "Recife" });
        db.insertValues("pessoa", fields, new String[] { "Pedro", "Natal" });
        db.updateValues("pessoa", new String[] { "cidade" }, new String[] { "Olinda" }, "nome = 'Pedro'");

        Console.WriteLine("selection(table, bool, fields, condition):");
        // This overload yields each record as a String[] in the order of fields.
        foreach (String[] record in db.selection("pessoa", true, fields, ""))
            Console.WriteLine(String.Join(" | ", record));

        db.deleteValues("pessoa", "nome = 'Pedro'");

        Console.WriteLine("selection(table, fields, bool, condition), after deleting Pedro:");
        foreach (DataRow row in db.selection("pessoa", fields, true, "").Tables[0].Rows)
            Console.WriteLine(String.Join(" | ", row.ItemArray));

        Console.WriteLine("selection(query): " + db.selection("SELECT count(*) FROM pessoa").Tables[0].Rows[0][0] + " row(s)");
        db.closeDBConnection();
    }
}
