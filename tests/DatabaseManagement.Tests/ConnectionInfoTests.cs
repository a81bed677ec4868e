/*
 * Builds connection strings with ConnectionInfo and parses them back with
 * SqlConnectionStringBuilder, so each setting is checked by key rather than by text, for Windows
 * authentication and for a SQL login.
 */
using System;
using System.Data.SqlClient;
using System.Security;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Xunit;

namespace DatabaseManagement.Tests
{
    public class ConnectionInfoTests
    {
        [Fact]
        public void WindowsAuthenticationUsesIntegratedSecurityAndPooling()
        {
            // Given only a server name, the constructor selects Windows authentication, with
            // pooling on by default.
            var builder = new SqlConnectionStringBuilder(new ConnectionInfo(@"host\SQL").GetConnectionString("Db1"));

            Assert.True(builder.IntegratedSecurity);
            Assert.True(builder.Pooling);
            Assert.Equal(@"host\SQL", builder.DataSource);
            Assert.Equal("Db1", builder.InitialCatalog);
            Assert.Equal(string.Empty, builder.UserID);
        }

        [Fact]
        public void SqlLoginCarriesPasswordAndCanDisablePooling()
        {
            var password = new SecureString();
            foreach (var c in "pw;1") password.AppendChar(c);

            // The password contains a semicolon, so it only reads back whole if the connection
            // string quotes it; a null database leaves the catalog empty.
            var builder = new SqlConnectionStringBuilder(new ConnectionInfo("sa", password, "host").GetConnectionString(null, false));

            Assert.False(builder.IntegratedSecurity);
            Assert.False(builder.Pooling);
            Assert.Equal("sa", builder.UserID);
            Assert.Equal("pw;1", builder.Password);
            Assert.Equal(string.Empty, builder.InitialCatalog);
            Assert.Throws<ArgumentNullException>(() => new ConnectionInfo("", password, "host"));
        }
    }
}
