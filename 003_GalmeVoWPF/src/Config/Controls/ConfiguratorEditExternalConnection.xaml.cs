/*
 * Wraps a relational data source control in a dialog for editing one named external database
 * connection. The two sides exchange values through the RelDatasourceSpecs array of the shared
 * PresTableDef. Slot 1 holds the server, 2 the user name, 3 the password and 4 the system-auth
 * flag as the text "True" or "False". The ExternalConnection setter writes the slots and then
 * calls FillOptions. The getter calls GetOptions first and then reads the slots back into the
 * entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common.AdHocRelational;
using GalmeVo.WPF.Wiring;
using BelveRio.Config.ViewModels;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.Controls.Table;

namespace GalmeVo.WPF.Config.Controls;

public partial class ConfiguratorEditExternalConnection : UserControl
{
    public Func<bool> CanExecute;
    private string dbType;
    private ExternalConnectionListEntry externalConnection;

    public ExternalConnectionListEntry ExternalConnection
    {
        get
        {
            ControlRelDatasourceMsSql.GetOptions();
            // The getter fills in and returns the same entry object the setter received, so the
            // caller's instance is updated in place. A new entry is created only if none was set.
            externalConnection ??= new ExternalConnectionListEntry();
            externalConnection.Name = tbExternalConnectionName.Text;
            externalConnection.Server = TableDef.RelDatasourceSpecs[1];
            externalConnection.Username = TableDef.RelDatasourceSpecs[2];
            externalConnection.Password = TableDef.RelDatasourceSpecs[3];
            // Only the exact text "True" counts as system authentication. Any other value,
            // including an empty string, gives false.
            externalConnection.Sysauth = TableDef.RelDatasourceSpecs[4] == "True";
            externalConnection.DbType = dbType;
            return externalConnection;
        }

        set
        {
            externalConnection = value;
            tbExternalConnectionName.Text = externalConnection?.Name ?? string.Empty;
            TableDef.RelDatasourceSpecs[1] = externalConnection?.Server ?? string.Empty;
            TableDef.RelDatasourceSpecs[2] = externalConnection?.Username ?? string.Empty;
            TableDef.RelDatasourceSpecs[3] = externalConnection?.Password ?? string.Empty;
            // The ?? binds tighter than ?:, so a null connection or a false flag both store
            // "False".
            TableDef.RelDatasourceSpecs[4] = externalConnection?.Sysauth ?? false ? "True" : "False";
            ControlRelDatasourceMsSql.FillOptions();
        }
    }

    public PresTableDef TableDef { get => ControlRelDatasourceMsSql.TableDef; set => ControlRelDatasourceMsSql.TableDef = value; }
    public StarHelper StarHelper { set => ControlRelDatasourceMsSql.StarHelper = value; }
    public ConfiguratorEditExternalConnection()
    {
        InitializeComponent();
        // The dialog's OK button is enabled only when the data source control accepts its input
        // and a connection name has been typed.
        CanExecute = () =>
        {
            return ControlRelDatasourceMsSql.CanExecute()
                   && !string.IsNullOrEmpty(tbExternalConnectionName.Text);
        };
        ControlRelDatasourceMsSql.OnlyConnectionInfo = true;
    }

    public ConfiguratorEditExternalConnection(StarHelper starHelperIn, string dbTypeIn, ExternalConnectionListEntry connIn) : this()
    {
        TableDef = new PresTableDef()
        {
            RelDatasourceType = PresTableDef.ERelDatasourceType.MsSql
        };
        // Allocates six slots and blanks them before the connection is applied, because the setter
        // writes slots 1 to 4 and FillOptions reads them back. Without this, indexing a null array
        // would fail.
        TableDef.RelDatasourceSpecs = new string[6];
        for (var i = 0; i < TableDef.RelDatasourceSpecs.Length; i++)
        {
            TableDef.RelDatasourceSpecs[i] = string.Empty;
        }

        StarHelper = starHelperIn;
        dbType = dbTypeIn;
        // Assigned last, after the table definition, helper and db type are in place, because the
        // setter pushes values into the data source control straight away.
        ExternalConnection = connIn;
    }

    private void ConfiguratorEditExternalConnection_OnLoaded(object sender, RoutedEventArgs e)
    {
        tbExternalConnectionName.Focus();
    }
}
