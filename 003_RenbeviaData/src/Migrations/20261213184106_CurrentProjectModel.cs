using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Renbevia.Data.Migrations
{
    /// <inheritdoc />
    public partial class CurrentProjectModel : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_IV_T_ThermalData_ThermalDataEntityId",
                table: "IV_T");

            migrationBuilder.DropIndex(
                name: "IX_IV_T_ThermalDataEntityId",
                table: "IV_T");

            migrationBuilder.DropColumn(
                name: "Comment",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "ConductionLossComputationFormula",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "ConductionLossComputationFormulaGateOff",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "ConductionLossComputationMethod",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "ConductionLossComputationMethodGateOff",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "ConductionLossesGateDependency",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "Manufacturer",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "PartNumber",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "SemiconductorType",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "ThermalImpedanceData",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "ThermalImpedanceType",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "TurnOffLossComputationFormula",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "TurnOffLossComputationMethod",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "TurnOnLossComputationFormula",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "TurnOnLossComputationMethod",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "ThermalDataEntityId",
                table: "IV_T");

            migrationBuilder.AddColumn<long>(
                name: "IdealDiode_DeprecatedEntityId",
                table: "ThermalDataVariable",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "IdealIGBT_DeprecatedEntityId",
                table: "ThermalDataVariable",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "IdealMOSFET_DeprecatedEntityId",
                table: "ThermalDataVariable",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "IdealMosfetWithDiodeEntityId",
                table: "ThermalDataVariable",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "MosfetWithDiode_DeprecatedEntityId",
                table: "ThermalDataVariable",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "SignalName",
                table: "Scope",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "SolverType",
                table: "Results",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<bool>(
                name: "Disabled",
                table: "Device",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "SubcircuitInSolver",
                table: "Device",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.CreateIndex(
                name: "IX_ThermalDataVariable_IdealDiode_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "IdealDiode_DeprecatedEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_ThermalDataVariable_IdealIGBT_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "IdealIGBT_DeprecatedEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_ThermalDataVariable_IdealMOSFET_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "IdealMOSFET_DeprecatedEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_ThermalDataVariable_IdealMosfetWithDiodeEntityId",
                table: "ThermalDataVariable",
                column: "IdealMosfetWithDiodeEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_ThermalDataVariable_MosfetWithDiode_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "MosfetWithDiode_DeprecatedEntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealDiode_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "IdealDiode_DeprecatedEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealIGBT_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "IdealIGBT_DeprecatedEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealMOSFET_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "IdealMOSFET_DeprecatedEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealMosfetWithDiodeEntityId",
                table: "ThermalDataVariable",
                column: "IdealMosfetWithDiodeEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_ThermalDataVariable_Device_MosfetWithDiode_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "MosfetWithDiode_DeprecatedEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealDiode_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealIGBT_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealMOSFET_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealMosfetWithDiodeEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropForeignKey(
                name: "FK_ThermalDataVariable_Device_MosfetWithDiode_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropIndex(
                name: "IX_ThermalDataVariable_IdealDiode_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropIndex(
                name: "IX_ThermalDataVariable_IdealIGBT_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropIndex(
                name: "IX_ThermalDataVariable_IdealMOSFET_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropIndex(
                name: "IX_ThermalDataVariable_IdealMosfetWithDiodeEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropIndex(
                name: "IX_ThermalDataVariable_MosfetWithDiode_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropColumn(
                name: "IdealDiode_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropColumn(
                name: "IdealIGBT_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropColumn(
                name: "IdealMOSFET_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropColumn(
                name: "IdealMosfetWithDiodeEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropColumn(
                name: "MosfetWithDiode_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropColumn(
                name: "SignalName",
                table: "Scope");

            migrationBuilder.DropColumn(
                name: "SolverType",
                table: "Results");

            migrationBuilder.DropColumn(
                name: "Disabled",
                table: "Device");

            migrationBuilder.DropColumn(
                name: "SubcircuitInSolver",
                table: "Device");

            migrationBuilder.AddColumn<string>(
                name: "Comment",
                table: "ThermalData",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ConductionLossComputationFormula",
                table: "ThermalData",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ConductionLossComputationFormulaGateOff",
                table: "ThermalData",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ConductionLossComputationMethod",
                table: "ThermalData",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "ConductionLossComputationMethodGateOff",
                table: "ThermalData",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<bool>(
                name: "ConductionLossesGateDependency",
                table: "ThermalData",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<string>(
                name: "Manufacturer",
                table: "ThermalData",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "PartNumber",
                table: "ThermalData",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "SemiconductorType",
                table: "ThermalData",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<byte[]>(
                name: "ThermalImpedanceData",
                table: "ThermalData",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ThermalImpedanceType",
                table: "ThermalData",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "TurnOffLossComputationFormula",
                table: "ThermalData",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "TurnOffLossComputationMethod",
                table: "ThermalData",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<string>(
                name: "TurnOnLossComputationFormula",
                table: "ThermalData",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "TurnOnLossComputationMethod",
                table: "ThermalData",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<long>(
                name: "ThermalDataEntityId",
                table: "IV_T",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_IV_T_ThermalDataEntityId",
                table: "IV_T",
                column: "ThermalDataEntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_IV_T_ThermalData_ThermalDataEntityId",
                table: "IV_T",
                column: "ThermalDataEntityId",
                principalTable: "ThermalData",
                principalColumn: "EntityId");
        }
    }
}
