// Stand-in for the AvalancheX framework: toolbar items bound to commands (enabled by CanExecute, running the command).
using System.Windows.Input;
using AvalancheX.Business;
using AvalancheX.Client.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;

namespace AvalancheX.WasmClient.Components;

/// <summary>How a command's toolbar item shows the command's name beside its icon.</summary>
public enum CommandNameDisplayMode { Auto, IconOnly, TextOnly, ForceOn }

public static class ToolbarCommandItem
{
	public static RenderFragment Render(ComponentBase owner, ICommand command, object commandParameter = null, bool beginGroup = false, string text = null,
		string iconCssClass = null, string cssClass = null, string tooltip = null, CommandNameDisplayMode showCommandName = CommandNameDisplayMode.Auto,
		ToolbarItemAlignment alignment = ToolbarItemAlignment.Left, bool? visible = null) => builder =>
	{
		if (visible == false) return;
		var name = text ?? (command as CommandBase)?.Name;
		builder.OpenComponent<DxToolbarItem>(0);
		builder.AddComponentParameter(1, nameof(DxToolbarItem.Text), showCommandName == CommandNameDisplayMode.IconOnly ? null : name);
		builder.AddComponentParameter(2, nameof(DxToolbarItem.IconCssClass), showCommandName == CommandNameDisplayMode.TextOnly ? null : iconCssClass);
		builder.AddComponentParameter(3, nameof(DxToolbarItem.CssClass), cssClass);
		builder.AddComponentParameter(8, nameof(DxToolbarItem.Tooltip), tooltip ?? name);
		builder.AddComponentParameter(4, nameof(DxToolbarItem.Enabled), command.CanExecute(commandParameter));
		builder.AddComponentParameter(5, nameof(DxToolbarItem.BeginGroup), beginGroup);
		builder.AddComponentParameter(6, nameof(DxToolbarItem.Alignment), alignment);
		builder.AddComponentParameter(7, nameof(DxToolbarItem.Click), EventCallback.Factory.Create<ToolbarItemClickEventArgs>(owner, () =>
			command is CommandBase c ? c.ExecuteAsync(commandParameter) : Task.Run(() => command.Execute(commandParameter))));
		builder.CloseComponent();
	};

	/// <summary>The save item: a command item that stands out while the edited model has unsaved changes.</summary>
	public static RenderFragment RenderSave(ComponentBase owner, ICommand command, object model, object commandParameter = null, bool beginGroup = false,
		string text = null, string iconCssClass = null) =>
		Render(owner, command, commandParameter, beginGroup, text, iconCssClass, model is BusinessBase { IsDirty: true } ? "btn-warning" : null);
}
