/*
 * Renders the edit page for an outgoing order document. The page title is always rendered. The
 * toolbar, header, work panel, detail panel and flow component are rendered only once the view
 * model and its order are present. BuildRenderTree reads the view model and order once and
 * precomputes the description strings. It then defines one RenderFragment local per panel or
 * editor, and these are nested into DxGridLayout grids through the static helpers at the bottom of
 * the class. Edits flow back through ValueChanged/TextChanged/DateChanged callbacks, either
 * straight into the order and its first flow work, or through OrderOutBinder and
 * VehicleDataBinder. Each helper wraps its output in a render-tree region, so callers pass one
 * sequence number and the helper's inner numbering restarts at 0.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AvalancheX.Extensions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using DevExpress.Blazor;
using VECTONX.Library.Doc;
using VECTONX.Library.BELSADEX.Contact;
using VECTONX.Library.Sale;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Common.Components;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;
using static AvalancheX.WasmClient.Components.ToolbarCommandItem;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Pages
{
    /// <summary>
    /// Routed at /sale/orderout with an optional integer IDDoc segment and available only to
    /// authorized users; the markup is built by hand in BuildRenderTree rather than from a
    /// template.
    /// </summary>
    [Authorize]
    [Route("/sale/orderout/{IDDoc:int?}")]
    public class OrderOut : OrderOutBase
    {
        /// <summary>
        /// Sequence numbers passed to the builder must stay the same for the same call site on
        /// every render, because Blazor diffs the tree by sequence; a number may repeat only inside
        /// a different region or a different fragment's builder.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The view model and order are read once into locals, so every fragment lambda below
            // captures the same references for the whole render.
            var viewModel = ViewModel;
            var orderOut = viewModel?.Model;
            // The title is rendered even when the order is not loaded yet; with no order or a null
            // DocNumber the text is the resource title followed by a single space.
            __builder.OpenComponent<PageTitle>(0);
            __builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
                titleBuilder.AddContent(0, BRATEREX.WebClient.Views.BELSADEX.Properties.Resources.OrderOutTitle + " " + (orderOut?.DocNumber ?? string.Empty))));
            __builder.CloseComponent();

            // Everything else depends on a loaded order; while either reference is null only the
            // title above is emitted.
            if (viewModel != null && orderOut != null)
            {
                // The binder wraps the order and carries the WorkFlag and KMState values that the
                // combo box and spin editor read and write.
                var orderOutBinder = new OrderOutBinder(orderOut);
                // isPickup switches on the PIN text and delivery date in the header.
                var isPickup = orderOut.IDAttribute == (int)OrderOutIDAttribute.Pickup;
                // The web shop dial entry is looked up by its "ID" field only when the order has a
                // web shop; a null entry leaves the header without a logo or shop name.
                var webShopEntry = orderOut.HasWebShop ? viewModel.ContactWebShopSettingDial.GetEntry("ID", orderOut.IDWebShop) : null;
                var firstFlowWork = orderOut.FirstFlowWork;
                var flows = orderOut.FlowCollection;
                // Vehicle data and its binder exist only when the order has a vehicle contact
                // role. The STK date and kilometre templates test these for null, and the grid
                // items that show them are hidden in the same case.
                VehicleData vehicleData = orderOut.HasDocContactRoleVehicle ? orderOut.VehicleData : null;
                VehicleDataBinder vehicleDataBinder = vehicleData != null ? new VehicleDataBinder(vehicleData) : null;
                // Each description joins only the non-null, non-empty parts with ", ". For
                // example, SPZ "A" with an empty model name gives "A", and both parts present give
                // "A, B". Without a vehicle role the vehicle and driver descriptions are empty
                // strings.
                var vehicleDescription = orderOut.HasDocContactRoleVehicle ? string.Join(", ", new[] { orderOut.VehicleData.SPZ, orderOut.VehicleData.FullModelName }.Where(i => !string.IsNullOrEmpty(i))) : string.Empty;
                var customerDescription = string.Join(", ", new[] { orderOut.Customer.Name, orderOut.Customer.City }.Where(i => !string.IsNullOrEmpty(i)));
                var driverDescription = orderOut.HasDocContactRoleVehicle ? string.Join(", ", new[] { orderOut.VehicleData.ContactName, orderOut.VehicleData.ContactPhone }.Where(i => !string.IsNullOrEmpty(i))) : string.Empty;

                // The toolbar holds save, refresh, close, delete, then a print box that begins a
                // new group, then the external store and work plan commands. The Render and
                // RenderSave helpers turn each view-model command into a toolbar item.
                RenderFragment toolbarItems = toolbarBuilder =>
                {
                    toolbarBuilder.AddContent(0, RenderSave(this, viewModel.SaveCommand, orderOut, null, false, null, "fa-solid fa-floppy-disk"));
                    toolbarBuilder.AddContent(1, Render(this, viewModel.RefreshCommand, null, false, null, "fa-solid fa-rotate"));
                    toolbarBuilder.AddContent(2, Render(this, viewModel.CloseDocCommand, null, true, null, "fa-solid fa-check"));
                    toolbarBuilder.AddContent(3, Render(this, viewModel.DeleteDocCommand, null, false, null, "fa-solid fa-x"));
                    toolbarBuilder.OpenComponent<DxToolbarItem>(4);
                    toolbarBuilder.AddAttribute(5, "BeginGroup", true);
                    // Printing is offered only while the view model is not busy and the order has
                    // no unsaved changes; the print box is given the document id and document
                    // type.
                    toolbarBuilder.AddAttribute(6, "Template", (RenderFragment<IToolbarItemInfo>)(context => printBuilder =>
                    {
                        printBuilder.OpenComponent<PrintBox>(0);
                        printBuilder.AddAttribute(1, "CanPrint", !viewModel.IsBusy && !orderOut.IsDirty);
                        printBuilder.AddAttribute(2, "IDObject", orderOut.IDDoc);
                        printBuilder.AddAttribute(3, "IDObjectType", orderOut.IDDocType);
                        printBuilder.CloseComponent();
                    }));
                    toolbarBuilder.CloseComponent();
                    toolbarBuilder.AddContent(7, Render(this, viewModel.OpenOrderOutFlowStoreExternalCommand, null, true, null, "fa-solid fa-warehouse"));
                    toolbarBuilder.AddContent(8, Render(this, viewModel.OpenWorkPlanCommand, null, false, null, "fa-solid fa-calendar-days"));
                };

                // The header strip takes its CSS class and icon from the order state, then shows
                // the state name, number, document date, creating user and creation time.
                RenderFragment headerTemplate = builder =>
                {
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "class", "p-1 border-bottom border-light d-flex align-items-center state-panel " + GetStateClass(orderOut.IDState));
                    builder.OpenElement(2, "span");
                    builder.AddAttribute(3, "class", GetStateIcon(orderOut.IDState));
                    builder.CloseElement();
                    AddTextElement(builder, 4, "span", "ms-2", viewModel.GetStateName(orderOut.IDState));
                    AddTextElement(builder, 5, "label", "ms-3", BRATEREX.Library.Properties.Resources.DocInfo_Number);
                    AddTextElement(builder, 6, "span", "ms-2", orderOut.DocNumber);
                    AddTextElement(builder, 7, "label", "ms-3", BRATEREX.Library.Properties.Resources.DocDate_DocDate);
                    // The date is formatted with the short date pattern "d" and the creation time
                    // with the general pattern "g", both through ToSafeString.
                    AddTextElement(builder, 8, "span", "ms-2", orderOut.DocDate.ToSafeString("d"));
                    AddTextElement(builder, 9, "label", "ms-3", BRATEREX.Library.Properties.Resources.DocData_CreateUserName);
                    AddTextElement(builder, 10, "span", "ms-2", orderOut.CreateUserInfo?.Name);
                    AddTextElement(builder, 11, "span", "ms-2", orderOut.CreateTime.ToSafeString("g"));
                    // A web shop with a non-empty Logo is shown as an inline base64 image;
                    // otherwise its name is shown as text. The two branches use distinct sequence
                    // numbers, so the diff can tell them apart.
                    if (webShopEntry != null)
                    {
                        if (!string.IsNullOrEmpty(webShopEntry.Logo))
                        {
                            builder.OpenElement(12, "img");
                            builder.AddAttribute(13, "class", "ms-3 webshop-logo");
                            builder.AddAttribute(14, "src", $"data:image;base64,{webShopEntry.Logo}");
                            builder.CloseElement();
                        }
                        else
                        {
                            AddTextElement(builder, 15, "span", "ms-3", webShopEntry.Name);
                        }
                    }
                    // Pickup orders also show the pickup PIN text in red bold and the delivery
                    // date.
                    if (isPickup)
                    {
                        AddTextElement(builder, 16, "span", "ms-2 text-danger fw-bold", orderOut.PickUpPINText);
                        AddTextElement(builder, 17, "label", "ms-3", BRATEREX.Library.Properties.Resources.OrderOut_DeliveryDate);
                        AddTextElement(builder, 18, "span", "ms-2", orderOut.DeliveryDate.ToSafeString("d"));
                    }
                    builder.CloseElement();
                };

                // The work flag combo box lists the full work-flag dial by ID/Name and reads and
                // writes the value through the binder. It is read-only when
                // CanWriteProperty("WorkFlag") returns false.
                RenderFragment workFlagTemplate = builder =>
                {
                    builder.OpenComponent<DxComboBox<AvalancheX.Tools.DialEntry, int>>(0);
                    builder.AddAttribute(1, "Data", viewModel.OrderOutWorkFlagFullDial);
                    builder.AddAttribute(2, "ValueFieldName", "ID");
                    builder.AddAttribute(3, "TextFieldName", "Name");
                    builder.AddAttribute(4, "ReadOnly", orderOut.CanWriteProperty("WorkFlag").Equals(false));
                    builder.AddAttribute(5, "Value", orderOutBinder.WorkFlag);
                    builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { orderOutBinder.WorkFlag = value; }));
                    // ValueExpression lets the surrounding EditForm identify the bound field, so
                    // validation state can be attached to it.
                    builder.AddAttribute(7, "ValueExpression", (Expression<Func<int>>)(() => orderOutBinder.WorkFlag));
                    // The edit box and the drop-down items both render through WorkFlagItem, so
                    // the selected value looks the same as its list entry.
                    builder.AddAttribute(8, "EditBoxDisplayTemplate", (RenderFragment<ComboBoxEditBoxDisplayTemplateContext<AvalancheX.Tools.DialEntry, int>>)(WorkFlagContext => WorkFlagItem(WorkFlagContext.DataItem)));
                    builder.AddAttribute(9, "ItemTemplate", (RenderFragment<AvalancheX.Tools.DialEntry>)(WorkFlagContext => WorkFlagItem(WorkFlagContext)));
                    builder.CloseComponent();
                };

                // The STK label text is the vehicle's friendly name for the STKDate property; it
                // is null when there is no vehicle data.
                RenderFragment stkDateLabelTemplate = builder =>
                    AddTextElement(builder, 0, "div", "h-100 d-flex align-items-center", vehicleData?.GetFriendlyName("STKDate"));

                // The STK date is edited inside its own EditForm whose model is the vehicle data,
                // so validation runs against the vehicle object rather than the order. Nothing is
                // rendered when the vehicle data or its binder is missing.
                RenderFragment stkDateTemplate = builder =>
                {
                    if (vehicleData != null && vehicleDataBinder != null)
                    {
                        builder.OpenComponent<EditForm>(0);
                        builder.AddAttribute(1, "Model", vehicleData);
                        builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(VehicleDataContext => formBuilder =>
                        {
                            formBuilder.OpenComponent<AvalancheX.WasmClient.Components.Forms.NotifyDataErrorInfoValidator>(0);
                            formBuilder.CloseComponent();
                            formBuilder.OpenComponent<DxDateEdit<DateTime?>>(1);
                            formBuilder.AddAttribute(2, "ReadOnly", vehicleData.CanWriteProperty("STKDate").Equals(false));
                            formBuilder.AddAttribute(3, "Date", vehicleDataBinder.STKDate);
                            formBuilder.AddAttribute(4, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => { vehicleDataBinder.STKDate = value; }));
                            formBuilder.AddAttribute(5, "DateExpression", (Expression<Func<DateTime?>>)(() => vehicleDataBinder.STKDate));
                            formBuilder.CloseComponent();
                        }));
                        builder.CloseComponent();
                    }
                };

                // These stack items dereference firstFlowWork without a null check. They are
                // rendered only from firstFlowWorkTemplate, which emits nothing when firstFlowWork
                // is null.
                RenderFragment firstFlowWorkItems = itemsBuilder =>
                {
                    AddStackItem(itemsBuilder, 0, "auto", iconBuilder =>
                    {
                        iconBuilder.OpenElement(0, "i");
                        iconBuilder.AddAttribute(1, "class", "fa-solid fa-screwdriver-wrench align-bottom");
                        iconBuilder.CloseElement();
                    });
                    // The work source and work type columns show names resolved by the view model
                    // from the first flow work's ids.
                    AddStackItem(itemsBuilder, 1, "auto", builder =>
                        AddTextElement(builder, 0, "div", "h-100 d-flex align-items-center text-nowrap", viewModel.GetWorkSourceName(firstFlowWork.IDWorkSource)));
                    // The start date-time editor shows both date and time ("g" display, "t" time
                    // section) and is read-only when DateTimeFrom is not writable.
                    // DropDownVisibleChanged is routed to DxDateEditLocalizer.
                    AddStackItem(itemsBuilder, 2, "150px", builder =>
                    {
                        builder.OpenComponent<DxDateEdit<DateTime>>(0);
                        builder.AddAttribute(1, "ReadOnly", firstFlowWork.CanWriteProperty("DateTimeFrom").Equals(false));
                        builder.AddAttribute(2, "DropDownCssClass", "date-edit-dropdown");
                        builder.AddAttribute(3, "DisplayFormat", "g");
                        builder.AddAttribute(4, "TimeSectionVisible", true);
                        builder.AddAttribute(5, "TimeFormat", "t");
                        builder.AddAttribute(6, "DropDownVisibleChanged", EventCallback.Factory.Create<bool>(this, new Func<bool, Task>(DxDateEditLocalizer.DropDownVisibleChanged)));
                        builder.AddAttribute(7, "Date", firstFlowWork.DateTimeFrom);
                        builder.AddAttribute(8, "DateChanged", EventCallback.Factory.Create<DateTime>(this, value => { firstFlowWork.DateTimeFrom = value; }));
                        builder.AddAttribute(9, "DateExpression", (Expression<Func<DateTime>>)(() => firstFlowWork.DateTimeFrom));
                        builder.CloseComponent();
                    });
                    // The end date-time editor is configured like the start editor but bound to
                    // DateTimeTill and its own write permission.
                    AddStackItem(itemsBuilder, 3, "150px", builder =>
                    {
                        builder.OpenComponent<DxDateEdit<DateTime>>(0);
                        builder.AddAttribute(1, "ReadOnly", firstFlowWork.CanWriteProperty("DateTimeTill").Equals(false));
                        builder.AddAttribute(2, "DisplayFormat", "g");
                        builder.AddAttribute(3, "DropDownCssClass", "date-edit-dropdown");
                        builder.AddAttribute(4, "TimeSectionVisible", true);
                        builder.AddAttribute(5, "TimeFormat", "t");
                        builder.AddAttribute(6, "DropDownVisibleChanged", EventCallback.Factory.Create<bool>(this, new Func<bool, Task>(DxDateEditLocalizer.DropDownVisibleChanged)));
                        builder.AddAttribute(7, "Date", firstFlowWork.DateTimeTill);
                        builder.AddAttribute(8, "DateChanged", EventCallback.Factory.Create<DateTime>(this, value => { firstFlowWork.DateTimeTill = value; }));
                        builder.AddAttribute(9, "DateExpression", (Expression<Func<DateTime>>)(() => firstFlowWork.DateTimeTill));
                        builder.CloseComponent();
                    });
                    AddStackItem(itemsBuilder, 4, "auto", builder =>
                        AddTextElement(builder, 0, "div", "h-100 d-flex align-items-center text-nowrap", viewModel.GetWorkTypeName(firstFlowWork.IDWorkType)));
                    // A null length leaves the stack item without a Length attribute, so the
                    // description box keeps the stack layout's default sizing.
                    AddStackItem(itemsBuilder, 5, null, builder =>
                    {
                        builder.OpenComponent<DxTextBox>(0);
                        builder.AddAttribute(1, "ReadOnly", firstFlowWork.CanWriteProperty("Description").Equals(false));
                        builder.AddAttribute(2, "Text", firstFlowWork.Description);
                        builder.AddAttribute(3, "TextChanged", EventCallback.Factory.Create<string>(this, value => { firstFlowWork.Description = value; }));
                        builder.AddAttribute(4, "TextExpression", (Expression<Func<string>>)(() => firstFlowWork.Description));
                        builder.CloseComponent();
                    });
                };

                // The first flow work gets its own EditForm and validator, so its field errors
                // belong to that object; its items sit in a stack layout spaced 1rem apart.
                RenderFragment firstFlowWorkTemplate = builder =>
                {
                    if (firstFlowWork != null)
                    {
                        builder.OpenComponent<EditForm>(0);
                        builder.AddAttribute(1, "Model", firstFlowWork);
                        builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(FirstFlowWorkContext => formBuilder =>
                        {
                            formBuilder.OpenComponent<AvalancheX.WasmClient.Components.Forms.NotifyDataErrorInfoValidator>(0);
                            formBuilder.CloseComponent();
                            formBuilder.OpenComponent<DxStackLayout>(1);
                            formBuilder.AddAttribute(2, "ItemSpacing", "1rem");
                            formBuilder.AddAttribute(3, "Items", firstFlowWorkItems);
                            formBuilder.CloseComponent();
                        }));
                        builder.CloseComponent();
                    }
                };

                // The work panel is one grid row with four columns: a 150px work flag, an auto STK
                // label, a 150px STK date and the remaining 1fr for the first flow work. The two
                // STK cells are hidden when the order has no vehicle role.
                RenderFragment workPanelTemplate = builder =>
                {
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "class", "py-2 border-bottom border-light");
                    builder.OpenComponent<DxGridLayout>(2);
                    builder.AddAttribute(3, "ColumnSpacing", "1rem");
                    builder.AddAttribute(4, "Columns", GridColumns("150px", "auto", "150px", "1fr"));
                    builder.AddAttribute(5, "Rows", GridRows("auto"));
                    builder.AddAttribute(6, "Items", (RenderFragment)(itemsBuilder =>
                    {
                        AddGridItem(itemsBuilder, 0, 0, 0, workFlagTemplate);
                        AddGridItem(itemsBuilder, 1, 1, 0, stkDateLabelTemplate, visible: orderOut.HasDocContactRoleVehicle);
                        AddGridItem(itemsBuilder, 2, 2, 0, stkDateTemplate, visible: orderOut.HasDocContactRoleVehicle);
                        AddGridItem(itemsBuilder, 3, 3, 0, firstFlowWorkTemplate);
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                };

                // The vehicle quick search is enabled only while the order allows editing the
                // vehicle. It does not open results in a new window, clears its text when nothing
                // is found, and passes each found result tuple to VehicleFound.
                RenderFragment vehicleSearchTemplate = builder =>
                {
                    builder.OpenComponent<PartnerVehicleQuickSearch>(0);
                    builder.AddAttribute(1, "AllowRemoveContact", false);
                    builder.AddAttribute(2, "ClearTextIfNoResultFound", true);
                    builder.AddAttribute(3, "Enabled", orderOut.CanEditVehicle);
                    builder.AddAttribute(4, "OpenResultInNewWindowOnSuccess", false);
                    builder.AddAttribute(5, "SelectorViewCode", "PartnerVehicleInfoPage");
                    builder.AddAttribute(6, "ShowTitle", false);
                    builder.AddAttribute(7, "ResultFound", EventCallback.Factory.Create<(int, string, int, int, string)>(this, new Func<(int, string, int, int, string), Task>(VehicleFound)));
                    builder.AddAttribute(8, "Buttons", (RenderFragment)(buttonsBuilder =>
                    {
                        // CanExecute is evaluated while rendering, so a button's enabled state
                        // changes only on the next render; the click awaits the command's
                        // ExecuteAsync.
                        AddEditorButton(buttonsBuilder, 0, "fa-solid fa-plus fa-fw", viewModel.CreatePartnerVehicleCommand.CanExecute(null), () => viewModel.CreatePartnerVehicleCommand.ExecuteAsync(null));
                        AddEditorButton(buttonsBuilder, 1, "fa-solid fa-car fa-fw", viewModel.OpenPartnerVehicleEditCommand.CanExecute(null), () => viewModel.OpenPartnerVehicleEditCommand.ExecuteAsync(null));
                    }));
                    builder.CloseComponent();
                };

                // The kilometre info line is rendered only with vehicle data. When KM is above 0
                // it shows "friendly name: KM" in N0 format, e.g. 12345 becomes "12,345" under an
                // en-US culture. It then adds the KMStateDate with non-breaking spaces, but only
                // when that date is not DateTime.MinValue. The order's KMState label is always
                // placed at the right edge.
                RenderFragment kmInfoTemplate = builder =>
                {
                    if (vehicleData != null)
                    {
                        builder.OpenElement(0, "div");
                        builder.AddAttribute(1, "class", "h-100 d-flex align-items-center justify-content-between");
                        builder.OpenElement(2, "span");
                        builder.AddAttribute(3, "class", "text-truncate");
                        if (vehicleData.KM > 0)
                        {
                            builder.AddContent(4, vehicleData.GetFriendlyName("KM"));
                            builder.AddContent(5, ": ");
                            builder.AddContent(6, vehicleData.KM.ToString("N0"));
                            if (vehicleData.KMStateDate != DateTime.MinValue)
                            {
                                builder.AddContent(7, "\u00A0");
                                builder.AddContent(8, vehicleData.GetFriendlyName("KMStateDate"));
                                builder.AddContent(9, "\u00A0");
                                builder.AddContent(10, vehicleData.KMStateDate.ToShortDateString());
                            }
                        }
                        builder.CloseElement();
                        AddTextElement(builder, 11, "label", "flex-shrink-0", orderOut.GetFriendlyName("KMState"));
                        builder.CloseElement();
                    }
                };

                // The spin editor works on a nullable int with a minimum of 0 and N0 display, and
                // it reads and writes through the binder. An empty editor therefore gives null
                // rather than 0.
                RenderFragment kmStateTemplate = builder =>
                {
                    builder.OpenComponent<DxSpinEdit<int?>>(0);
                    builder.AddAttribute(1, "DisplayFormat", "N0");
                    builder.AddAttribute(2, "MinValue", (int?)0);
                    builder.AddAttribute(3, "ReadOnly", orderOut.CanWriteProperty("KMState").Equals(false));
                    builder.AddAttribute(4, "Value", orderOutBinder.KMState);
                    builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => { orderOutBinder.KMState = value; }));
                    builder.AddAttribute(6, "ValueExpression", (Expression<Func<int?>>)(() => orderOutBinder.KMState));
                    builder.CloseComponent();
                };

                // The customer search accepts only Client and Lead object types in the Customer
                // role. It is enabled according to the view model's CanChangePartnerCustomer, and
                // each found (int, int, string) result goes to CustomerFound.
                RenderFragment customerSearchTemplate = builder =>
                {
                    builder.OpenComponent<PartnerQuickSearch>(0);
                    builder.AddAttribute(1, "AllowedObjectTypes", new int[] { (int)ObjectTypeEnum.Client, (int)ObjectTypeEnum.Lead });
                    builder.AddAttribute(2, "AllowedRoles", new int[] { (int)ContactRoleEnum.Customer });
                    builder.AddAttribute(3, "AllowRemoveContact", false);
                    builder.AddAttribute(4, "ClearTextIfNoResultFound", true);
                    builder.AddAttribute(5, "Enabled", viewModel.CanChangePartnerCustomer());
                    builder.AddAttribute(6, "OpenResultInNewWindowOnSuccess", false);
                    builder.AddAttribute(7, "ShowTitle", false);
                    builder.AddAttribute(8, "ResultFound", EventCallback.Factory.Create<(int, int, string)>(this, new Func<(int, int, string), Task>(CustomerFound)));
                    builder.AddAttribute(9, "Buttons", (RenderFragment)(buttonsBuilder =>
                    {
                        AddEditorButton(buttonsBuilder, 0, "fa-solid fa-plus fa-fw", viewModel.CreatePartnerCustomerCommand.CanExecute(null), () => viewModel.CreatePartnerCustomerCommand.ExecuteAsync(null));
                        AddEditorButton(buttonsBuilder, 1, "fa-solid fa-user fa-fw", viewModel.OpenPartnerCustomerEditCommand.CanExecute(null), () => viewModel.OpenPartnerCustomerEditCommand.ExecuteAsync(null));
                        AddEditorButton(buttonsBuilder, 2, "fa-solid fa-car fa-fw", viewModel.OpenPartnerVehicleInfoCommand.CanExecute(null), () => viewModel.OpenPartnerVehicleInfoCommand.ExecuteAsync(null));
                    }));
                    builder.CloseComponent();
                };

                // Unlike the other editors, the received number's read-only state follows the
                // document number collection's IsReadOnly rather than CanWriteProperty.
                RenderFragment receivedNumberTemplate = builder =>
                {
                    builder.OpenComponent<DxTextBox>(0);
                    builder.AddAttribute(1, "ReadOnly", orderOut.DocNumberCollection.IsReadOnly);
                    builder.AddAttribute(2, "style", "width: 150px;");
                    builder.AddAttribute(3, "Text", orderOut.ReceivedNumber);
                    builder.AddAttribute(4, "TextChanged", EventCallback.Factory.Create<string>(this, value => { orderOut.ReceivedNumber = value; }));
                    builder.AddAttribute(5, "TextExpression", (Expression<Func<string>>)(() => orderOut.ReceivedNumber));
                    builder.CloseComponent();
                };

                // Both summaries are read from the order each time this fragment renders. An empty
                // summary is skipped by AddStoreSummary, so the row may show one, two or no
                // entries.
                RenderFragment storeSummaryTemplate = builder =>
                {
                    var storeFlowStoreLocationSummary = orderOut.StoreFlowStoreLocationSummary;
                    var vehicleFlowStoreSummary = orderOut.VehicleFlowStoreSummary;
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "class", "d-flex");
                    AddStoreSummary(builder, 2, "fa-solid fa-warehouse fa-fw flex-shrink-0 me-2", storeFlowStoreLocationSummary);
                    AddStoreSummary(builder, 3, "fa-solid fa-car fa-fw flex-shrink-0 me-2", vehicleFlowStoreSummary);
                    builder.CloseElement();
                };

                // Both memos are four rows high and bound directly to the order; each is read-only
                // when its property is not writable.
                RenderFragment docNoteTemplate = builder =>
                {
                    builder.OpenComponent<DxMemo>(0);
                    builder.AddAttribute(1, "ReadOnly", orderOut.CanWriteProperty("DocNote").Equals(false));
                    builder.AddAttribute(2, "Rows", 4);
                    builder.AddAttribute(3, "Text", orderOut.DocNote);
                    builder.AddAttribute(4, "TextChanged", EventCallback.Factory.Create<string>(this, value => { orderOut.DocNote = value; }));
                    builder.AddAttribute(5, "TextExpression", (Expression<Func<string>>)(() => orderOut.DocNote));
                    builder.CloseComponent();
                };

                RenderFragment noteInternalTemplate = builder =>
                {
                    builder.OpenComponent<DxMemo>(0);
                    builder.AddAttribute(1, "ReadOnly", orderOut.CanWriteProperty("NoteInternal").Equals(false));
                    builder.AddAttribute(2, "Rows", 4);
                    builder.AddAttribute(3, "Text", orderOut.NoteInternal);
                    builder.AddAttribute(4, "TextChanged", EventCallback.Factory.Create<string>(this, value => { orderOut.NoteInternal = value; }));
                    builder.AddAttribute(5, "TextExpression", (Expression<Func<string>>)(() => orderOut.NoteInternal));
                    builder.CloseComponent();
                };

                // The detail grid has five columns: labels, values, search editors, note labels
                // and note memos, with six auto rows. The public note spans rows 0–2 and the
                // internal note rows 3–5 in columns 3–4. The store summary takes row 5 across
                // columns 0–2.
                RenderFragment detailPanelTemplate = builder =>
                {
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "class", "py-2 my-2");
                    builder.OpenComponent<DxGridLayout>(2);
                    builder.AddAttribute(3, "ColumnSpacing", "1rem");
                    builder.AddAttribute(4, "RowSpacing", "1rem");
                    builder.AddAttribute(5, "Columns", GridColumns("auto", "1.5fr", "200px", "auto", "2fr"));
                    builder.AddAttribute(6, "Rows", GridRows("auto", "auto", "auto", "auto", "auto", "auto"));
                    builder.AddAttribute(7, "Items", (RenderFragment)(itemsBuilder =>
                    {
                        AddGridItem(itemsBuilder, 0, 0, 0, Label(BRATEREX.Library.BELSADEX.Properties.Resources.OrderOut_VehicleData));
                        AddGridItem(itemsBuilder, 1, 1, 0, TextDiv(vehicleDescription));
                        AddGridItem(itemsBuilder, 2, 2, 0, vehicleSearchTemplate);
                        // The kilometre info and kilometre editor occupy row 1 under the vehicle
                        // row and are hidden without a vehicle role, which also keeps the
                        // vehicle-only templates from showing.
                        AddGridItem(itemsBuilder, 3, 1, 1, kmInfoTemplate, visible: orderOut.HasDocContactRoleVehicle);
                        AddGridItem(itemsBuilder, 4, 2, 1, kmStateTemplate, visible: orderOut.HasDocContactRoleVehicle);
                        AddGridItem(itemsBuilder, 5, 0, 2, Label(BRATEREX.Library.BELSADEX.Properties.Resources.VehicleData_ContactName));
                        AddGridItem(itemsBuilder, 6, 1, 2, TextDiv(driverDescription));
                        AddGridItem(itemsBuilder, 7, 0, 3, Label(BRATEREX.Library.BELSADEX.Properties.Resources.OrderOut_CustomerName));
                        AddGridItem(itemsBuilder, 8, 1, 3, TextDiv(customerDescription));
                        AddGridItem(itemsBuilder, 9, 2, 3, customerSearchTemplate);
                        // The received number label and editor appear only when the order enables
                        // a received number.
                        AddGridItem(itemsBuilder, 10, 0, 4, Label(BRATEREX.Library.Properties.Resources.OrderOut_ReceivedNumber, "text-nowrap"), visible: orderOut.IsReceivedNumberEnabled);
                        AddGridItem(itemsBuilder, 11, 1, 4, receivedNumberTemplate, visible: orderOut.IsReceivedNumberEnabled);
                        AddGridItem(itemsBuilder, 12, 0, 5, storeSummaryTemplate, columnSpan: 3);
                        AddGridItem(itemsBuilder, 13, 3, 0, Label(BRATEREX.Library.BELSADEX.Properties.Resources.OrderOut_DocNote), rowSpan: 3);
                        AddGridItem(itemsBuilder, 14, 4, 0, docNoteTemplate, rowSpan: 3);
                        AddGridItem(itemsBuilder, 15, 3, 3, Label(BRATEREX.Library.Properties.Resources.Doc_NoteInternal), rowSpan: 3);
                        AddGridItem(itemsBuilder, 16, 4, 3, noteInternalTemplate, rowSpan: 3);
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                };

                // The flow component is rendered with no parameters of its own.
                RenderFragment flowTemplate = builder =>
                {
                    builder.OpenComponent<BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components.OrderOutFlow>(0);
                    builder.CloseComponent();
                };

                // Sequence numbers at this level start at 2 because 0 and 1 are used by the page
                // title above.
                __builder.OpenComponent<AvalancheX.WasmClient.Components.MainToolbarItems>(2);
                __builder.AddAttribute(3, "CommandManager", viewModel.CommandManager);
                __builder.AddAttribute(4, "ChildContent", toolbarItems);
                __builder.CloseComponent();

                // The view model is cascaded with IsFixed set, so descendants receive it once and
                // are not tracked for changes to the value reference.
                __builder.OpenComponent<CascadingValue<VECTONX.ViewModels.BELSADEX.Sale.OrderOutViewModel>>(5);
                __builder.AddAttribute(6, "Value", viewModel);
                __builder.AddAttribute(7, "IsFixed", true);
                __builder.AddAttribute(8, "ChildContent", (RenderFragment)(cascadeBuilder =>
                {
                    // The main EditForm uses the order as its model and fills the page height. Its
                    // validator comes first, then a single-column grid whose rows are header, work
                    // panel, detail panel and flow.
                    cascadeBuilder.OpenComponent<EditForm>(0);
                    cascadeBuilder.AddAttribute(1, "Model", orderOut);
                    cascadeBuilder.AddAttribute(2, "class", "h-100");
                    cascadeBuilder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                    {
                        formBuilder.OpenComponent<AvalancheX.WasmClient.Components.Forms.NotifyDataErrorInfoValidator>(0);
                        formBuilder.CloseComponent();
                        formBuilder.OpenComponent<DxGridLayout>(1);
                        formBuilder.AddAttribute(2, "Columns", (RenderFragment)(columnsBuilder =>
                        {
                            columnsBuilder.OpenComponent<DxGridLayoutColumn>(0);
                            columnsBuilder.CloseComponent();
                        }));
                        // The first three rows size to content and the last takes the remaining
                        // 1fr height, so the flow component fills what is left of the page.
                        formBuilder.AddAttribute(3, "Rows", GridRows("auto", "auto", "auto", "1fr"));
                        formBuilder.AddAttribute(4, "Items", (RenderFragment)(itemsBuilder =>
                        {
                            AddGridItem(itemsBuilder, 0, 0, 0, headerTemplate);
                            AddGridItem(itemsBuilder, 1, 0, 1, workPanelTemplate);
                            AddGridItem(itemsBuilder, 2, 0, 2, detailPanelTemplate);
                            AddGridItem(itemsBuilder, 3, 0, 3, flowTemplate);
                        }));
                        formBuilder.CloseComponent();
                    }));
                    cascadeBuilder.CloseComponent();
                }));
                __builder.CloseComponent();
            }
        }

        /// <summary>
        /// Emits one DxGridLayoutColumn per width in the given order; for example,
        /// GridColumns("150px", "1fr") yields two columns. Reusing sequences 0 and 1 inside the
        /// loop is how Blazor expects repeated content from one call site.
        /// </summary>
        private static RenderFragment GridColumns(params string[] widths) => builder =>
        {
            foreach (var width in widths)
            {
                builder.OpenComponent<DxGridLayoutColumn>(0);
                builder.AddAttribute(1, "Width", width);
                builder.CloseComponent();
            }
        };

        /// <summary>
        /// Emits one DxGridLayoutRow per height, in the same way GridColumns does for columns.
        /// </summary>
        private static RenderFragment GridRows(params string[] heights) => builder =>
        {
            foreach (var height in heights)
            {
                builder.OpenComponent<DxGridLayoutRow>(0);
                builder.AddAttribute(1, "Height", height);
                builder.CloseComponent();
            }
        };

        /// <summary>
        /// Places a template at a zero-based column and row inside a region, so the fixed inner
        /// sequence numbers cannot clash with the caller's. ColumnSpan, RowSpan and Visible are
        /// added only when they differ from 1 or are given, so otherwise the grid item's own
        /// defaults apply.
        /// </summary>
        private static void AddGridItem(RenderTreeBuilder builder, int sequence, int column, int row, RenderFragment template, bool? visible = null, int columnSpan = 1, int rowSpan = 1)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<DxGridLayoutItem>(0);
            builder.AddAttribute(1, "Column", column);
            builder.AddAttribute(2, "Row", row);
            if (columnSpan != 1)
                builder.AddAttribute(3, "ColumnSpan", columnSpan);
            if (rowSpan != 1)
                builder.AddAttribute(4, "RowSpan", rowSpan);
            if (visible.HasValue)
                builder.AddAttribute(5, "Visible", visible.Value);
            builder.AddAttribute(6, "Template", template);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps a template in a stack layout item inside a region; Length is set only when it is
        /// non-null.
        /// </summary>
        private static void AddStackItem(RenderTreeBuilder builder, int sequence, string length, RenderFragment template)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<DxStackLayoutItem>(0);
            if (length != null)
                builder.AddAttribute(1, "Length", length);
            builder.AddAttribute(2, "Template", template);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Writes one element with text content inside a region. A null cssClass leaves out the
        /// class attribute entirely.
        /// </summary>
        private static void AddTextElement(RenderTreeBuilder builder, int sequence, string elementName, string cssClass, string content)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, elementName);
            if (cssClass != null)
                builder.AddAttribute(1, "class", cssClass);
            builder.AddContent(2, content);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Label and TextDiv each return a fragment around AddTextElement, so labels and values can
        /// be passed straight to AddGridItem; TextDiv truncates long values.
        /// </summary>
        private static RenderFragment Label(string text, string cssClass = null) => builder =>
            AddTextElement(builder, 0, "label", cssClass, text);

        private static RenderFragment TextDiv(string text) => builder =>
            AddTextElement(builder, 0, "div", "text-truncate", text);

        /// <summary>
        /// Renders a work-flag entry as an icon span followed by its name. The icon class is built
        /// from the entry code, e.g. Code "X" gives "workflag-combobox-item-icon workflag-X".
        /// </summary>
        private static RenderFragment WorkFlagItem(AvalancheX.Tools.DialEntry entry) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "span");
            builder.AddAttribute(2, "class", "workflag-combobox-item-icon workflag-" + entry.Code);
            builder.CloseElement();
            builder.AddContent(3, entry.Name);
            builder.CloseElement();
        };

        /// <summary>
        /// Returns before opening the region when the summary is null or empty, so nothing is
        /// emitted for it. The truncated span carries the full summary in its title attribute as a
        /// tooltip.
        /// </summary>
        private static void AddStoreSummary(RenderTreeBuilder builder, int sequence, string iconCssClass, string summary)
        {
            if (string.IsNullOrEmpty(summary))
                return;
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "i");
            builder.AddAttribute(1, "class", iconCssClass);
            builder.AddAttribute(2, "style", "line-height: unset;");
            builder.CloseElement();
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "flex-grow-1 text-truncate");
            builder.AddAttribute(5, "style", "flex-basis: 50%;");
            builder.AddAttribute(6, "title", summary);
            builder.AddContent(7, summary);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// This is an instance method because EventCallback.Factory.Create needs this component as
        /// the receiver, so the click is dispatched through the component and triggers its
        /// re-render.
        /// </summary>
        private void AddEditorButton(RenderTreeBuilder builder, int sequence, string iconCssClass, bool enabled, Func<Task> click)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<DxEditorButton>(0);
            builder.AddAttribute(1, "IconCssClass", iconCssClass);
            builder.AddAttribute(2, "Enabled", enabled);
            builder.AddAttribute(3, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, click));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
