/*
 * Holds PostgreSQL connection settings and renders them as JDBC, Npgsql or ODBC connection strings
 * by plain concatenation. The first constructor supplies localhost, port 5432 and user postgres
 * for the parts it doesn't take. The second takes host, port, user and password explicitly and
 * leaves the ODBC name unset.
 */
using System;

namespace FormPrincipal
{
    class Access
    {
        private string nomeSGBD;
        private string host;
        private string porta;
        private string nomeBD;
        private string usuario;
        private string senha;
        private string nomeConexaoODBC;


        public Access(String nomeConexaoODBC, String nomeBD, String senha, String host)
        {
            this.nomeConexaoODBC = null;
            this.nomeSGBD = "postgresql";
            // Trim makes a whitespace-only host such as "  " count as missing, so it falls back to
            // localhost just like null or empty.
            if(host == null || host.Trim().Equals(""))
                this.host = "localhost";
            else
                this.host = host;
            this.porta = "5432";
            this.nomeBD = nomeBD;
            this.usuario = "postgres";
            this.senha = senha;
	        this.nomeConexaoODBC = nomeConexaoODBC;
        }

        public Access(string host, string porta, string usuario, string senha, string nomeBD)
        {
            this.nomeSGBD = "postgresql";
            this.host = host;
            this.porta = porta;
            this.nomeBD = nomeBD;
            this.usuario = usuario;
            this.senha = senha;
        }


        public String getJDBCStringDeConexao()
        {
            return "jdbc:" + nomeSGBD + "://" + host + ":" + porta + "/" + nomeBD;
        }

        public String getNpgsqlStringDeConexao()
        {
	        return "Server=" + this.host + ";Port=" + this.porta + ";User Id=" + this.usuario + ";Password=" + this.senha + ";Database=" + this.nomeBD + ";";
        }

        /// <summary>
        /// After the five-argument constructor the ODBC name is null, and C# concatenation turns it
        /// into an empty DSN= entry.
        /// </summary>
        public String getODBCStringDeConexao()
        {
            return "DSN=" + nomeConexaoODBC + ";UID=" + usuario + ";PWD=" + senha + ";";
        }

        public string getNomeBD()
        {
            return nomeBD;
        }

        public string getUsuario()
        {
            return usuario;
        }

        public string getSenha()
        {
            return senha;
        }

        public string getNomeConexaoODBC()
        {
            return nomeConexaoODBC;
        }

    }
}
