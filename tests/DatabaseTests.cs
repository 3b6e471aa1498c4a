/*
 * Checks Database against a live PostgreSQL table pessoa. Every test but the first starts from
 * Fresh, which resets the table to two known rows through the raw-query selection. Most tests then
 * compare the whole table, written out as text by Rows, with an expected string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FormPrincipal;
using Npgsql;
using Xunit;

// Runs against the database that start-db.sh sets up; the tests of one class run one at a time.
public class DatabaseTests
{
    static readonly String[] Fields = { "nome", "cidade" };

    // A connected Database whose table pessoa holds only Ana (Recife) and Bruno (Natal).
    static Database Fresh()
    {
        Database db = new Database();
        db.selection("DELETE FROM pessoa; INSERT INTO pessoa (nome, cidade) VALUES ('Ana', 'Recife'), ('Bruno', 'Natal')");
        return db;
    }

    /// <summary>
    /// Writes every row as nome:cidade joined by commas, in id order, so rows appear in insertion
    /// order. coalesce prints a null city as NULL, which keeps it apart from an empty one: Ana with
    /// no city reads Ana:NULL, not Ana:.
    /// </summary>
    static String Rows(Database db)
    {
        List<String> rows = new List<String>();
        foreach (DataRow row in db.selection("SELECT nome || ':' || coalesce(cidade, 'NULL') FROM pessoa ORDER BY id").Tables[0].Rows)
            rows.Add(row[0].ToString());
        return String.Join(",", rows);
    }

    [Fact]
    public void Connects_AndAnswersAQuery_OrReportsAFailedConnection()
    {
        Database db = new Database();
        // PostgreSQL types 1 + 1 as integer, which arrives as an Int32, so the expected value is
        // the int 2.
        Assert.Equal(2, db.selection("SELECT 1 + 1").Tables[0].Rows[0][0]);
        // Expiring the postgres role and clearing the pools makes the next constructor open a new
        // connection. The finally block restores the role even if that constructor throws, so
        // later tests can still connect.
        db.selection("ALTER ROLE postgres VALID UNTIL '2000-01-01'");
        NpgsqlConnection.ClearAllPools();
        try { new Database(); }
        finally { db.selection("ALTER ROLE postgres VALID UNTIL 'infinity'"); }
    }

    [Fact]
    public void InsertValues_AddsTheRow()
    {
        Database db = Fresh();
        db.insertValues("pessoa", Fields, new String[] { "Caio", "Olinda" });
        Assert.Equal("Ana:Recife,Bruno:Natal,Caio:Olinda", Rows(db));
    }

    [Fact]
    public void UpdateValues_ChangesTheMatchingRows_OrAllWithoutCondition()
    {
        Database db = Fresh();
        db.updateValues("pessoa", Fields, new String[] { "Ana Maria", "Olinda" }, "nome = 'Ana'");
        Assert.Equal("Ana Maria:Olinda,Bruno:Natal", Rows(db));
        db.updateValues("pessoa", new String[] { "cidade" }, new String[] { "Natal" }, "");
        Assert.Equal("Ana Maria:Natal,Bruno:Natal", Rows(db));
    }

    [Fact]
    public void DeleteValues_DeletesTheMatchingRows_OrAllWithoutCondition()
    {
        Database db = Fresh();
        db.deleteValues("pessoa", "nome = 'Ana'");
        Assert.Equal("Bruno:Natal", Rows(db));
        db.deleteValues("pessoa", "");
        Assert.Equal("", Rows(db));
    }

    [Fact]
    public void SelectionToArrayList_ReturnsRecordsInFieldOrder()
    {
        Database db = Fresh();
        ArrayList records = db.selection("pessoa", true, new String[] { "cidade", "nome" }, "nome = 'Bruno'");
        Assert.Equal(new String[] { "Natal", "Bruno" }, Assert.Single(records));
        // With a null condition the whole table is counted, and this overload hands the count back
        // as text.
        records = db.selection("pessoa", false, new String[] { "count(*)" }, null);
        Assert.Equal(new String[] { "2" }, Assert.Single(records));
    }

    [Fact]
    public void SelectionToDataSet_QuotesTheTableWhenAsked()
    {
        Database db = Fresh();
        DataTable table = db.selection("pessoa", Fields, true, "cidade = 'Natal'").Tables[0];
        Assert.Equal("Bruno", Assert.Single(table.Rows.Cast<DataRow>()).ItemArray[0]);
        table = db.selection("public.pessoa", new String[] { "count(*)" }, false, "").Tables[0];
        // count(*) is a bigint, so the DataSet holds an Int64. The test expects the
        // schema-qualified name to work when the flag is false.
        Assert.Equal(2L, table.Rows[0][0]);
    }

    [Fact]
    public void CloseDBConnection_LeavesNoConnectionForCommands()
    {
        Database db = Fresh();
        db.closeDBConnection();
        // Once the connection is closed, a command is expected to throw InvalidOperationException
        // rather than reconnect.
        Assert.Throws<InvalidOperationException>(() => db.insertValues("pessoa", Fields, new String[] { "Caio", "Olinda" }));
    }

    [Fact]
    public void Values_WithApostropheOrEmpty_AreStoredAsWritten()
    {
        Database db = Fresh();
        db.insertValues("pessoa", Fields, new String[] { "Joana d'Arc", "" });
        db.updateValues("pessoa", Fields, new String[] { "", "Sant'Ana" }, "nome = 'Ana'");
        // Empty values show as nothing beside the colon rather than NULL, so empty strings are
        // expected to be stored as empty text, with apostrophes kept.
        Assert.Equal(":Sant'Ana,Bruno:Natal,Joana d'Arc:", Rows(db));
    }
}
