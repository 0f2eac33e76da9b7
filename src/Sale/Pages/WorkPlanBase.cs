/*
 * Work plan page built on the DevExpress scheduler. It initializes the view model, optionally with
 * a flow-work collection, and binds work plans, work sources and work flag labels to a
 * DxSchedulerDataStorage through name mappings. Each inserted, updated or removed appointment is
 * saved through the view model, and view-model permission checks gate creating, editing, deleting
 * and moving appointments. On a standalone page, a five-minute timer and document visibility
 * changes reload the model unless the page is busy, an appointment form is open or the document is
 * hidden. The nested CustomAppointmentFormInfo backs the edit form with customer and vehicle
 * lookups.
 */
using AvalancheX;
using AvalancheX.Client.Components;
using AvalancheX.Client.Interfaces;
using AvalancheX.Data;
using AvalancheX.Threading;
using AvalancheX.Tools;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Xml;
using BRATEREX.Library.Core;
using BRATEREX.Library.BELSADEX.Doc;
using BRATEREX.WebClient.Views.BELSADEX.Properties;
using VECTONX.Library.Contact;
using VECTONX.Library.Doc;
using VECTONX.Library.Sale;
using VECTONX.Library.BELSADEX.Contact;
using VECTONX.Library.BELSADEX.Sale;
using VECTONX.Library.Store;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Pages
{
    public class WorkPlanBase : AvalancheX.WasmClient.Components.FormBase<WorkPlanViewModel>, IAsyncDisposable
    {
        /// <summary>
        /// True while the appointment form is shown. TryRefreshModel skips reloads then, so the
        /// data is not replaced under an open form.
        /// </summary>
        private bool _isAppointmentFormOpened;
        /// <summary>
        /// True only while quick search sets DateFrom; Scheduler_StartDateChanged skips its own
        /// load while it is set.
        /// </summary>
        private bool _isChangingStart;
        private DotNetObjectReference<WorkPlanBase> _objectReference;
        private int _objectReferenceID;
        /// <summary>
        /// Stays null when InitTimer creates no timer, and each use goes through ?. so a missing or
        /// disposed timer is skipped.
        /// </summary>
        private System.Timers.Timer _timer;
        protected bool AllowCreateAppointment;
        protected bool AllowDeleteAppointment;
        protected bool AllowEditAppointment;
        /// <summary>
        /// Built in InitializeScheduler; ViewModel_PropertyChanged swaps its appointment source
        /// whenever Model changes.
        /// </summary>
        protected DxSchedulerDataStorage DataStorage;
        protected DxSchedulerAppointmentItem SelectedAppointment;
        protected DxScheduler Scheduler;
        /// <summary>
        /// Only the Day and Week views allow the work-time toggle; this is set in
        /// Scheduler_ActiveViewTypeChanged.
        /// </summary>
        protected bool CanSwitchShowWorkTimeOnly = true;
        protected bool ShowWorkTimeOnly = true;

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        /// <summary>
        /// FlowWork в параметре передается в случае заполнения записи о выезде на работу из рабочего процесса.
        /// </summary>
        /// <value></value>
        [Parameter]
        public FlowWorkCollection FlowWorkCollection { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // The flow-work collection is passed to the view model as a named parameter, even when
            // it is null.
            ParameterMap parameters = new ParameterMap
            {
                { nameof(FlowWorkCollection), FlowWorkCollection },
            };
            _objectReference = DotNetObjectReference.Create(this);
            // The subscription ID is kept for DisposeAsync.
            _objectReferenceID = await JsRuntime.InvokeAsync<int>("tyreservice.subscribeDocumentVisibilityChange", _objectReference);
            await ViewModel.InitializeAsync(parameters);
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            // InitializeScheduler must follow InitializeAsync because it reads the loaded model,
            // dials and permissions.
            InitializeScheduler();
            InitTimer();
            await base.OnInitializedAsync();
        }

        private void InitializeScheduler()
        {
            // Edit rights start equal to create rights, and selecting an appointment later sets
            // them per work plan.
            AllowCreateAppointment = AllowEditAppointment = ViewModel.CanCreateWorkPlan();
            // Appointments are mapped to work plan properties by name, e.g. Start to DateTimeFrom
            // and the resource to IDWorkSource, and the custom fields carry order, customer and
            // vehicle data to the edit form. These names must match the model's properties. Labels
            // come from the work flag dial plus a default LabelItem with ID -1. Union compares by
            // reference because LabelItem has no equality override, so that default item is always
            // added.
            DataStorage = new DxSchedulerDataStorage
            {
                AppointmentLabelsSource = ViewModel.OrderOutWorkFlagFullDial.Select(i => new LabelItem(i)).Union([new LabelItem()]).ToArray(),
                AppointmentsSource = ViewModel.Model,
                ResourcesSource = ViewModel.WorkPlaceWorkSourceList,
                AppointmentLabelMappings =
                {
                    Id = "ID",
                    BackgroundCssClass = "BackgroundCssClass",
                    Caption = "Name",
                    Color = "Color"
                },
                AppointmentMappings =
                {
                    Id = "IDWorkPlan",
                    Start = "DateTimeFrom",
                    End = "DateTimeTill",
                    Subject = "Description",
                    LabelId = "LabelID",
                    ResourceId = "IDWorkSource",
                    StatusId = "StatusID",
                    CustomFieldMappings =
                    [
                        new DxSchedulerCustomFieldMapping{Name="IDWorkType", Mapping="IDWorkType"},
                        new DxSchedulerCustomFieldMapping{Name="IDDoc", Mapping="IDDoc"},
                        new DxSchedulerCustomFieldMapping{Name="DocNumber", Mapping="DocNumber"},
                        new DxSchedulerCustomFieldMapping{Name="DocNote", Mapping="DocNote"},
                        new DxSchedulerCustomFieldMapping{Name="DocUserCreateName", Mapping="DocUserCreateName"},
                        new DxSchedulerCustomFieldMapping{Name="DocCreateTime", Mapping="DocCreateTime"},
                        new DxSchedulerCustomFieldMapping{Name="SPZ", Mapping="SPZ"},
                        new DxSchedulerCustomFieldMapping{Name="IDContactVehicle", Mapping="IDContactVehicle"},
                        new DxSchedulerCustomFieldMapping{Name="IDContactCustomer", Mapping="IDContactCustomer"},
                        new DxSchedulerCustomFieldMapping{Name="CustomerName", Mapping="CustomerName"},
                        new DxSchedulerCustomFieldMapping{Name="VehicleBrandName", Mapping="VehicleBrandName"},
                        new DxSchedulerCustomFieldMapping{Name="VehicleDriverName", Mapping="VehicleDriverName"},
                        new DxSchedulerCustomFieldMapping{Name="VehicleDriverPhone", Mapping="VehicleDriverPhone"},
                        new DxSchedulerCustomFieldMapping{Name="StoreLocationSummary", Mapping="StoreLocationSummary"},
                        new DxSchedulerCustomFieldMapping{Name="DocKMState", Mapping="DocKMState"},
                        new DxSchedulerCustomFieldMapping{Name="DocKMStateUpdated", Mapping="DocKMStateUpdated"},
                    ]
                },
                ResourceMappings =
                {
                    Id = "ID",
                    Caption = "Name"
                }
            };
        }

        private void InitTimer()
        {
            // Начинаем отслеживание только на самостоятельной странице
            // (когда нет готового рабочего процесса – то есть когда страница откроется из раздела График работ)
            // Чтобы пришли изменения, сделанные из других мест и пользователей
            if (ViewModel.IsStandalone)
            {
                // Five minutes, i.e. 300000 ms.
                _timer = new System.Timers.Timer(TimeSpan.FromMinutes(5).TotalMilliseconds);
                _timer.Elapsed += _timer_Elapsed;
                _timer.Start();
            }
        }

        public override async Task<bool> OnAcceptButtonClickAsync()
        {
            // Without a flow-work collection or a model, the update is skipped and the page still
            // closes with true.
            if (ViewModel.FlowWorkCollection != null && ViewModel.Model != null)
            {
                // Если страница открыта в процессе выполнения Заказа по рабочему процессу, то надо выполнить функцию IDStateFlag=WORKPLANDONE
                await ViewModel.UpdateFlowWorkAsync();
            }
            Result = true;
            return await base.OnAcceptButtonClickAsync();
        }

        private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer is stopped before the refresh so ticks cannot pile up while a refresh
            // runs; TryRefreshModel restarts it on every path, either after the reload finishes or
            // at once when the refresh is skipped, and a check that fails restarts it here.
            _timer.Stop();
            var refresh = TryRefreshModel();
            refresh.HandleException();
            refresh.ContinueWith(_ => _timer?.Start(), CancellationToken.None, TaskContinuationOptions.NotOnRanToCompletion, Async.SynchronizationContextTaskScheduler);
        }

        [JSInvokable]
        public void Document_VisibilityChanged()
        {
            TryRefreshModel().HandleException();
        }

        protected async Task DocQuickSearch_ResultFound((int idDoc, int idGroup, DateTime dateTime) result)
        {
            // A plan matches on document ID and an exact start time, so the search time must equal
            // DateTimeFrom precisely.
            var workPlan = ViewModel.Model.FirstOrDefault(i => i.IDDoc == result.idDoc && i.DateTimeFrom == result.dateTime);
            _isChangingStart = true;
            // This moves the scheduler to the found day while the flag blocks the load in
            // Scheduler_StartDateChanged, because this method loads below only when needed.
            ViewModel.DateFrom = result.dateTime.Date;
            _isChangingStart = false;
            if (workPlan == null)
            {
                // If the plan is not loaded, the visible range around the found day is loaded and
                // the lookup is repeated; if it is still missing, the selection is left unchanged.
                var range = GetVisibleDateRange(Scheduler.FirstDayOfWeek, result.dateTime.Date, Scheduler.ActiveViewType);
                await LoadModelRange(range.dateFrom, range.dateTill);
                workPlan = ViewModel.Model.FirstOrDefault(i => i.IDDoc == result.idDoc && i.DateTimeFrom == result.dateTime);
            }
            if (workPlan != null)
            {
                // The lookup by IDWorkPlan works because the Id mapping set in InitializeScheduler
                // uses that property.
                SelectedAppointment = DataStorage.GetAppointmentItemById(workPlan.IDWorkPlan);
            }
        }

        protected async Task Scheduler_ActiveViewTypeChanged(SchedulerViewType viewType)
        {
            // The range is computed for the new view but from the current start date. For example,
            // switching to Month on the 15th of a 31-day month loads the 1st to the 31st.
            var rangeDate = GetVisibleDateRange(Scheduler.FirstDayOfWeek, Scheduler.StartDate, viewType);
            // Only Day and Week allow the work-time toggle, and ShowWorkTimeOnly keeps its current
            // value.
            CanSwitchShowWorkTimeOnly = viewType switch
            {
                SchedulerViewType.Day => true,
                SchedulerViewType.Week => true,
                _ => false
            };
            ViewModel.DateFrom = rangeDate.dateFrom;
            ViewModel.DateTill = rangeDate.dateTill;
            await LoadModelRange(rangeDate.dateFrom, rangeDate.dateTill);
        }

        protected void Scheduler_AppointmentFormClosing(SchedulerAppointmentFormClosingEventArgs e)
        {
            // Cleared when the form closes, so the next timer tick may refresh again.
            _isAppointmentFormOpened = false;
        }

        protected void Scheduler_AppointmentFormShowing(SchedulerAppointmentFormEventArgs e)
        {
            var workPlan = e.Appointment.SourceObject as VECTONX.Library.BELSADEX.Sale.WorkPlan;
            // No form opens for items that are not work plans or for read-only plans.
            if (workPlan == null || workPlan.IsReadOnly)
            {
                e.Cancel = true;
                return;
            }
            var customFormInfo = new CustomAppointmentFormInfo(e.Appointment, DataStorage, Scheduler, ViewModel);
            _isAppointmentFormOpened = true;
            e.FormInfo = customFormInfo;
            // The title is the work source name. A resource ID that is not an int becomes
            // int.MinValue, and the title is empty when no work source entry is found.
            e.Title = GetFormTitle(e.Appointment.ResourceId is int resourceId ? resourceId : int.MinValue);
        }

        protected async Task Scheduler_AppointmentInserted(DxSchedulerAppointmentItem appointment)
        {
            // Insert, update and remove all go through the same SaveWorkPlanAsync call with the
            // underlying work plan.
            await ViewModel.SaveWorkPlanAsync((VECTONX.Library.BELSADEX.Sale.WorkPlan)appointment.SourceObject);
        }

        protected void Scheduler_AppointmentInserting(SchedulerAppointmentOperationEventArgs e)
        {
            // Defaults such as label, status and order fields are filled in before the new
            // appointment is stored.
            InitNewAppointment(e.Appointment);
        }

        protected async Task Scheduler_AppointmentRemoved(DxSchedulerAppointmentItem appointment)
        {
            await ViewModel.SaveWorkPlanAsync((VECTONX.Library.BELSADEX.Sale.WorkPlan)appointment.SourceObject);
        }

        protected void Scheduler_AppointmentRemoving(SchedulerAppointmentOperationEventArgs e)
        {
            // The removal is cancelled when the view model denies deletion; a source that is not a
            // work plan is passed as null.
            e.Cancel = !ViewModel.CanDeleteWorkPlan(e.Appointment.SourceObject as VECTONX.Library.BELSADEX.Sale.WorkPlan);
        }

        protected async Task Scheduler_AppointmentUpdated(DxSchedulerAppointmentItem appointment)
        {
            await ViewModel.SaveWorkPlanAsync((VECTONX.Library.BELSADEX.Sale.WorkPlan)appointment.SourceObject);
        }

        protected void Scheduler_AppointmentUpdating(SchedulerAppointmentOperationEventArgs e)
        {
            VECTONX.Library.BELSADEX.Sale.WorkPlan workPlan = (VECTONX.Library.BELSADEX.Sale.WorkPlan)e.Appointment.SourceObject;
            // A null source lets the update pass. Otherwise both edit rights and the right to
            // change the work source are needed, so a move to another resource can be refused even
            // when editing is allowed.
            e.Cancel = workPlan != null &&
                (!ViewModel.CanEditWorkPlan(workPlan) ||
                !ViewModel.CanChangeWorkPlanWorkSource(workPlan));
        }

        protected void Scheduler_SelectedAppointmentChanged(DxSchedulerAppointmentItem appointment)
        {
            // Selecting a plan takes its own delete and edit rights. Clearing the selection resets
            // edit rights from create rights but leaves AllowDeleteAppointment unchanged.
            var workPlan = appointment?.SourceObject as VECTONX.Library.BELSADEX.Sale.WorkPlan;
            if (workPlan != null)
            {
                AllowDeleteAppointment = ViewModel.CanDeleteWorkPlan(workPlan);
                AllowEditAppointment = ViewModel.CanEditWorkPlan(workPlan);
            }
            else
            {
                AllowEditAppointment = AllowCreateAppointment;
            }
            SelectedAppointment = appointment;
        }

        protected async Task Scheduler_StartDateChanged(DateTime startDate)
        {
            var rangeDate = GetVisibleDateRange(Scheduler.FirstDayOfWeek, startDate, Scheduler.ActiveViewType);
            ViewModel.DateFrom = rangeDate.dateFrom;
            ViewModel.DateTill = rangeDate.dateTill;
            // The dates always follow the scheduler, but the load is skipped while quick search
            // changes the date, because quick search loads on its own.
            if (!_isChangingStart)
                await LoadModelRange(rangeDate.dateFrom, rangeDate.dateTill);
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A new Model instance is handed to the storage and refreshed, so reloads triggered by
            // the timer appear in the scheduler.
            if (e.PropertyName == nameof(ViewModel.Model))
            {
                DataStorage.AppointmentsSource = ViewModel.Model;
                DataStorage.RefreshData();
            }
        }

        protected string GetFormTitle(int idWorkSource)
        {
            WorkSourceEntry workSource = ViewModel.WorkSourceDial?.GetEntry("ID", idWorkSource);
            return workSource?.Name ?? string.Empty;
        }

        private int GetLabelId(DocFlag workFlag)
        {
            switch (workFlag)
            {
                // Four flags keep their own value as the label ID, and every other flag becomes
                // OrderOutWorkUnchecked.
                case DocFlag.OrderOutWorkReady:
                    return (int)DocFlag.OrderOutWorkReady;
                case DocFlag.OrderOutWorkStarted:
                    return (int)DocFlag.OrderOutWorkStarted;
                case DocFlag.OrderOutWorkFinished:
                    return (int)DocFlag.OrderOutWorkFinished;
                case DocFlag.OrderOutWorkDeferred:
                    return (int)DocFlag.OrderOutWorkDeferred;
                default:
                    return (int)DocFlag.OrderOutWorkUnchecked;
            }
        }

        private int GetNewAppointmentLabelId()
        {
            // The label comes from the first available source: an existing plan of the same
            // document, then the flag of the flow-work collection's parent, then
            // OrderOutWorkUnchecked. An IDDoc of int.MinValue skips the plan lookup.
            int idDoc = ViewModel.FlowWorkCollection?.IDDoc ?? int.MinValue;
            VECTONX.Library.BELSADEX.Sale.WorkPlan workPlan = idDoc != int.MinValue ?
                ViewModel.Model.Where(i => i.IDDoc == idDoc).FirstOrDefault() : default;
            IObjectFlag orderFlow = ViewModel.FlowWorkCollection?.TryGetParent<IObjectFlag>(out var result) ?? false ?
                result : default;
            var curFlag = workPlan != null ? workPlan.DocFlag : (orderFlow != null ? (int)orderFlow.Flag : (int)DocFlag.OrderOutWorkUnchecked);
            // The int flag is turned into a work flag before it is mapped to a label ID.
            var docFlag = curFlag.GetWorkFlag();
            return GetLabelId(docFlag);
        }

        private (DateTime dateFrom, DateTime dateTill) GetVisibleDateRange(DayOfWeek firstDayOfWeek, DateTime startDate, SchedulerViewType viewType)
        {
            switch (viewType)
            {
                case SchedulerViewType.Month:
                    // Month covers the first to the last day of the start date's month, e.g. any
                    // day in a 30-day month gives the 1st to the 30th.
                    var firstDay = new DateTime(startDate.Year, startDate.Month, 1);
                    var lastDay = new DateTime(startDate.Year, startDate.Month, DateTime.DaysInMonth(startDate.Year, startDate.Month));
                    return (firstDay, lastDay);
                case SchedulerViewType.Week:
                    // Week range starts on the scheduler's first day of the week on or before the
                    // start date. Example: firstDayOfWeek Monday (1) and start Thursday (4) gives an
                    // offset of -3, so Monday to Sunday; a Sunday start (0) gives -6, so the Monday
                    // before it.
                    var weekStart = startDate.AddDays(-((7 + (int)startDate.DayOfWeek - (int)firstDayOfWeek) % 7));
                    return (weekStart, weekStart.AddDays(6));
                case SchedulerViewType.WorkWeek:
                    // Work week ignores firstDayOfWeek and spans Monday to Friday by DayOfWeek
                    // numbering. A Thursday (4) start goes back 3 days to Monday, while a Sunday
                    // (0) start goes forward 1 day, so the range is the following week.
                    return (startDate.AddDays(1 - (int)startDate.DayOfWeek), startDate.AddDays(1 - (int)startDate.DayOfWeek + 4));
                default:
                    // Day and every other view use the start date as both ends of the range.
                    return (startDate, startDate);
            }
        }

        protected string GetWorkTypeIcon(int idWorkType)
        {
            // Only the CARCRASH work type has an icon, and all others return an empty class.
            return ViewModel.GetWorkTypeCode(idWorkType) switch
            {
                "CARCRASH" => "fa-solid fa-car-burst",
                _ => string.Empty,
            };
        }

        private void InitNewAppointment(DxSchedulerAppointmentItem appointment)
        {
            appointment.AllDay = false;
            appointment.LabelId = GetNewAppointmentLabelId();
            // The status is 1 without a flow-work collection and 3 with one.
            appointment.StatusId = (ViewModel.FlowWorkCollection == null) ? 1 : 3;
            // IDDoc is int.MinValue when there is no flow-work collection.
            appointment.CustomFields["IDDoc"] = ViewModel.FlowWorkCollection?.IDDoc ?? int.MinValue;
            // When the collection's parent is an order, its number, note, creator, vehicle,
            // customer and store summary are copied into the custom fields; a missing vehicle or
            // customer leaves those fields null.
            if (ViewModel.FlowWorkCollection?.TryGetParent<VECTONX.Library.BELSADEX.Sale.OrderOut>(out var orderOut) ?? false)
            {
                appointment.CustomFields["DocNumber"] = orderOut.DocNumber;
                appointment.CustomFields["DocNote"] = orderOut.DocNote;
                appointment.CustomFields["IDUserCreateDoc"] = orderOut.IDUserCreate;
                appointment.CustomFields["DocUserCreateName"] = orderOut.CreateUserInfo.Name;
                appointment.CustomFields["DocCreateTime"] = orderOut.CreateTime;
                appointment.CustomFields["SPZ"] = orderOut.Vehicle?.SPZ;
                appointment.CustomFields["CustomerName"] = orderOut.Customer?.Name;
                appointment.CustomFields["VehicleDriverName"] = orderOut.Vehicle?.DriverName;
                appointment.CustomFields["VehicleDriverPhone"] = orderOut.Vehicle?.DriverPhone;
                appointment.CustomFields["StoreLocationSummary"] = orderOut.StoreFlowStoreLocationSummary;
            }
            if (appointment.SourceObject is VECTONX.Library.BELSADEX.Sale.WorkPlan workPlan)
            {
                // Marks the plan as part of the current flow, which makes the form's note
                // read-only through IsDocNoteReadOnly.
                workPlan.IsCurrentFlowWorkPlan = ViewModel.FlowWorkCollection != null;
            }
        }

        private async Task LoadModelRange(DateTime dateFrom, DateTime dateTill)
        {
            // RefreshData follows the load so the storage reads the updated model.
            await ViewModel.LoadModelRangeAsync(dateFrom, dateTill);
            DataStorage.RefreshData();
        }

        protected async Task SetAppointmentLabelId(DxSchedulerAppointmentItem appointment, object labelId)
        {
            try
            {
                // The label is set on the appointment before saving and the storage is refreshed
                // afterwards; any exception goes to ExceptionHandler instead of reaching the
                // caller.
                appointment.LabelId = labelId;
                await ViewModel.SaveWorkPlanAsync((VECTONX.Library.BELSADEX.Sale.WorkPlan)appointment.SourceObject);
                DataStorage.RefreshData();
            }
            catch (Exception exception)
            {
                ExceptionHandler.HandleException(exception);
            }
        }

        protected void SwitchShowWorkTimeOnly()
        {
            ShowWorkTimeOnly = !ShowWorkTimeOnly;
        }

        private async Task TryRefreshModel()
        {
            // The cheaper checks come first, so the JavaScript visibility call is made only for a
            // standalone, idle page with no open form.
            bool tryRefresh = ViewModel.IsStandalone &&
                !BusyHandler.IsBusy &&
                !_isAppointmentFormOpened;
            if (tryRefresh)
            {
                tryRefresh = !(await JsRuntime.InvokeAsync<bool>("tyreservice.isDocumentHidden"));
            }
            if (tryRefresh)
            {
                // Any tooltip is hidden before the reload, and this call is not awaited.
                JsRuntime.InvokeVoidAsync("tyreservice.hideWorkPlanTooltip").AsTask().HandleException();
                // The reload is not awaited. Its continuation restarts the timer and redraws on
                // the UI context once the reload ends, whether it succeeded or failed.
                ViewModel.RefreshModelAsync().ContinueWith(t =>
                {
                    _timer?.Start();
                    StateHasChanged();
                }, Async.SynchronizationContextTaskScheduler).HandleException();
            }
            else
            {
                // A skipped refresh restarts the timer at once on a standalone page; otherwise
                // there is no timer to restart.
                if (ViewModel.IsStandalone)
                    _timer?.Start();
            }
        }

        public async ValueTask DisposeAsync()
        {
            // The timer is disposed and set to null first, so pending continuations see null and
            // do not restart it.
            _timer?.Dispose();
            _timer = null;
            if (_objectReference != null)
            {
                try
                {
                    await JsRuntime.InvokeVoidAsync("tyreservice.unsubscribeDocumentVisibilityChange", _objectReferenceID);
                }
                finally
                {
                    // The .NET reference is freed even when the unsubscribe call throws.
                    _objectReference.Dispose();
                }
            }
        }

        #region Nested types

        /// <summary>
        /// Backs the scheduler's appointment form. Typed properties read and write the
        /// appointment's custom fields by name, flags decide what is visible or read-only, and
        /// commands look up customers and vehicles through the view model and write the results
        /// back into those fields. Initialize must run before the flags or the work type list are
        /// used, because it sets WorkPlan, IsStandalone and both dials.
        /// </summary>
        public sealed class CustomAppointmentFormInfo : SchedulerAppointmentFormInfo
        {
            private WorkSourceDial _workSourceDial;
            private WorkTypeDial _workTypeDial;

            public string CustomerName
            {
                // Each getter casts the raw custom field, so the field must already hold a value
                // of that type.
                get => (string)CustomFields[nameof(CustomerName)];
                set => CustomFields[nameof(CustomerName)] = value;
            }

            public string DocNote
            {
                get => (string)CustomFields[nameof(DocNote)];
                set => CustomFields[nameof(DocNote)] = value;
            }

            public int IDWorkType
            {
                get => (int)CustomFields[nameof(IDWorkType)];
                set => CustomFields[nameof(IDWorkType)] = value;
            }

            /// <summary>
            /// The customer can be edited only on a standalone page for a new plan, and the same
            /// rule applies to SPZ.
            /// </summary>
            public bool IsCustomerNameReadOnly => !IsStandalone || !IsNew;

            public bool IsCustomerNameVisible => !IsSimpleWorkPlan;

            public bool IsDocNoteReadOnly => WorkPlan.IsCurrentFlowWorkPlan;

            public bool IsDocNoteVisible => !IsSimpleWorkPlan;

            public bool IsNew => WorkPlan.IsNew;

            public bool IsSimpleWorkPlan
            {
                get
                {
                    // Work types 100 and 4000 count as simple, which hides the customer, vehicle,
                    // driver and note fields. IsSystemWorkType checks the same pair.
                    return IDWorkType switch
                    {
                        100 => true,
                        4000 => true,
                        _ => false
                    };
                }
            }

            public bool IsSPZReadOnly => !IsStandalone || !IsNew;

            public bool IsSPZVisible => !IsSimpleWorkPlan;

            public bool IsStandalone { get; private set; }

            public bool IsVehicleDriverVisible => !IsSimpleWorkPlan;

            public string SPZ
            {
                get => (string)CustomFields[nameof(SPZ)];
                set => CustomFields[nameof(SPZ)] = value;
            }

            public string StoreLocationSummary => (string)CustomFields[nameof(StoreLocationSummary)];

            public string VehicleDriverName => (string)CustomFields[nameof(VehicleDriverName)];

            public string VehicleDriverPhone => (string)CustomFields[nameof(VehicleDriverPhone)];

            public VECTONX.Library.BELSADEX.Sale.WorkPlan WorkPlan { get; private set; }

            public WorkPlanViewModel WorkPlanViewModel { get; private set; }

            public AsyncCommand CreatePartnerVehicleCommand { get; private set; }

            public AsyncCommand OpenPartnerVehicleInfoCommand { get; private set; }

            public AsyncCommand SearchPartnerCommand { get; private set; }

            public AsyncCommand SearchPartnerVehicleCommand { get; private set; }

            public PartnerHintCollection PartnerHintCollection { get; private set; } = PartnerHintCollection.Empty();

            public PartnerVehicleHintCollection PartnerVehicleHintCollection { get; private set; } = PartnerVehicleHintCollection.Empty();

            public WorkTypeEntry[] WorkTypeEntryList { get; private set; } = [];

            public CustomAppointmentFormInfo(DxSchedulerAppointmentItem apt, DxSchedulerDataStorage dataStorage,
                DxScheduler scheduler, WorkPlanViewModel workPlanViewModel)
                : base(apt, dataStorage, scheduler)
            {
                // Each command pairs an action with its can-execute check, and both use the view
                // model or the custom fields.
                WorkPlanViewModel = workPlanViewModel;
                CreatePartnerVehicleCommand = new AsyncCommand(CreatePartnerVehicle, CanCreatePartnerVehicle);
                OpenPartnerVehicleInfoCommand = new AsyncCommand(OpenPartnerVehicleInfo, CanOpenPartnerVehicleInfo);
                SearchPartnerCommand = new AsyncCommand(SearchPartner, CanSearchPartner);
                SearchPartnerVehicleCommand = new AsyncCommand(SearchPartnerVehicle, CanSearchPartnerVehicle);
            }

            public override void Initialize()
            {
                base.Initialize();
                _workSourceDial = WorkPlanViewModel.WorkSourceDial;
                _workTypeDial = WorkPlanViewModel.WorkTypeDial;
                IsStandalone = WorkPlanViewModel.IsStandalone;
                // The source is cast to WorkPlan; Scheduler_AppointmentFormShowing opens the form
                // only for work plans.
                WorkPlan = (VECTONX.Library.BELSADEX.Sale.WorkPlan)SourceAppointment.SourceObject;
                // Order matters: the list needs WorkPlan, IsStandalone and the dials set above,
                // and the default type is then picked from that list.
                WorkTypeEntryList = GetWorkTypeEntryList();
                IDWorkType = GetDefaultIDWorkType();
            }

            ///<summary>
            ///Метод проверки создания Машины партнёра (возможно создать, если номер машины не пустой)
            ///</summary>
            private bool CanCreatePartnerVehicle()
            {
                string spz = CustomFields["SPZ"] as string;
                // Creation requires a non-empty SPZ in a field that is editable.
                return spz != null && !string.IsNullOrEmpty(spz) && !IsSPZReadOnly;
            }

            private async Task CreatePartnerVehicle()
            {
                string spz = (string)CustomFields[nameof(SPZ)];
                int idContactVehicle, idContactOwner, kmState;
                string customerName;
                bool kmStateUpdated;
                (idContactVehicle, idContactOwner, customerName, kmState, kmStateUpdated) = await WorkPlanViewModel.CreatePartnerVehicleAsync(spz);
                await SetPartnerVehicleData(idContactVehicle, idContactOwner, customerName, kmState, kmStateUpdated);
            }

            ///<summary>
            ///Метод проверки открытия историии Машины партнёра
            ///</summary>
            private bool CanOpenPartnerVehicleInfo()
            {
                // A missing customer ID, or one that is not an int, counts as int.MinValue and
                // disables the command.
                int idContact = CustomFields["IDContactCustomer"] is int i ? i : int.MinValue;
                return idContact != int.MinValue && !IsCustomerNameReadOnly;
            }

            private async Task OpenPartnerVehicleInfo()
            {
                int idContact = (int)CustomFields["IDContactCustomer"];
                // The partner is looked up through an XML list holding one contact, and XmlConvert
                // writes the ID in invariant form.
                int idPartner = (await PartnerInfoCollection.GetAsync($"<Contacts><Contact IDContact=\"{XmlConvert.ToString(idContact)}\" /></Contacts>"))
                    .FirstOrDefault()?.IDPartner ?? int.MinValue;
                var collPartnerLink = idPartner != int.MinValue ?
                    await PartnerLinkCollection.GetAsync(idPartner) : default;
                // Only the partner's vehicle links are kept. With no partner the list is null, and
                // that case shows the warning.
                int[] idVehicleList = collPartnerLink?.Where(i => i.IDPartnerLinkType == PartnerLink.VehicleLinkType)
                    .Select(i => i.IDContact).ToArray();
                if (idVehicleList != null && idVehicleList.Length != 0)
                {
                    // The view model returns one vehicle for these IDs; int.MinValue means none,
                    // and the fields stay as they were.
                    var (idContactVehicle, spzVehicle) = await WorkPlanViewModel.GetPartnerVehicleDataAsync(idVehicleList);
                    if (idContactVehicle != int.MinValue)
                    {
                        // This overload leaves the customer and km fields untouched.
                        await SetPartnerVehicleData(idContactVehicle, spzVehicle);
                    }
                }
                else
                {
                    await MessageSupport.AddMessageAsync(MessageType.Warning, Resources.WorkPlan_OpenPartnerVehicleInfoWarning);
                }
            }

            ///<summary>
            ///Метод проверки возможности поиска клиента для ввода
            ///</summary>
            private bool CanSearchPartner()
            {
                string customerName = CustomFields["CustomerName"] as string;
                return customerName != null && !string.IsNullOrEmpty(customerName) && !IsCustomerNameReadOnly;
            }

            /// <summary>
            /// Метод поиска данных о Клиенте для отображения в форме ввода данных о Выезде на работу
            /// </summary>
            private async Task SearchPartner()
            {
                string customerName = (string)CustomFields[nameof(CustomerName)];
                var (idContact, contactName) = await WorkPlanViewModel.GetPartnerDataAsync(customerName);
                CustomFields["IDContactCustomer"] = idContact;
                // The typed name is kept when the lookup returns no name, but the ID is written
                // either way.
                CustomFields["CustomerName"] = string.IsNullOrEmpty(contactName) ? customerName : contactName;
            }

            ///<summary>
            ///Метод проверки возможности поиска Машины партнёра для ввода
            ///</summary>
            private bool CanSearchPartnerVehicle()
            {
                string spz = CustomFields["SPZ"] as string;
                return (spz != null && !string.IsNullOrEmpty(spz) && !IsSPZReadOnly);
            }

            private async Task SearchPartnerVehicle()
            {
                string spz = (string)CustomFields[nameof(SPZ)];
                var (idContactVehicle, idContactOwner, contactName, kmState, kmStateUpdated) =
                    await WorkPlanViewModel.GetPartnerVehicleDataAsync(spz);
                // The km values from the lookup are stored only when kmStateUpdated is true.
                await SetPartnerVehicleData(idContactVehicle, idContactOwner, string.IsNullOrEmpty(contactName) ? spz : contactName,
                    kmState, kmStateUpdated);
            }

            #region Обработка выбора значения в ComboBox (FormLabelPartnerVehicle)

            public async Task CustomerNameComboBox_OnInput(ChangeEventArgs e)
            {
                CustomerName = e.Value as string ?? string.Empty;
                // Hints load from two characters on. For example, "A" clears the list, while "Ab"
                // searches customers among clients and leads.
                PartnerHintCollection = CustomerName.Length >= 2 ?
                    await PartnerHintCollection.GetAsync(
                    CustomerName,
                    [(int)ContactRoleEnum.Customer],
                    [(int)ObjectTypeEnum.Client, (int)ObjectTypeEnum.Lead],
                    default
                    ) : PartnerHintCollection.Empty();
            }

            public void CustomerNameComboBox_ValueChanged(PartnerHint obj)
            {
                // The selection is ignored when it is cleared or when the field is read-only.
                if (obj != null && !IsCustomerNameReadOnly)
                {
                    CustomFields["IDContactCustomer"] = obj.IDContact;
                    CustomFields["CustomerName"] = obj.ContactName;
                }
            }

            public async Task SPZComboBox_OnInput(ChangeEventArgs e)
            {
                // SPZ is upper-cased as it is typed, and hints start at two characters.
                SPZ = (e.Value as string ?? string.Empty).ToUpper();
                PartnerVehicleHintCollection = SPZ.Length >= 2 ?
                    await PartnerVehicleHintCollection.GetAsync(SPZ) : PartnerVehicleHintCollection.Empty();
            }

            public async Task SPZComboBox_ValueChanged(PartnerVehicleHint obj)
            {
                if (obj != null && !IsSPZReadOnly)
                {
                    // A hint carries no km data, so int.MinValue and false leave DocKMState
                    // unchanged.
                    await SetPartnerVehicleData(obj.IDContact, obj.IDContactOwner, obj.SPZ, int.MinValue, false);
                }
            }

            #endregion

            private int GetDefaultIDWorkType()
            {
                WorkTypeEntry[] workTypeList = WorkTypeEntryList;
                int idWorkType = IDWorkType;
                var workTypeEntry = workTypeList.FirstOrDefault(i => i.ID == idWorkType);
                // Keeps the current work type if it is in the list, otherwise the first entry, or
                // int.MinValue when the list is empty.
                return workTypeEntry == null ? workTypeList.FirstOrDefault()?.ID ?? int.MinValue : workTypeEntry.ID;
            }

            private WorkTypeEntry[] GetWorkTypeEntryList()
            {
                bool isNew = IsNew;
                int modelIDWorkType = IDWorkType;
                // The rules apply in order. The int.MinValue entry always stays, a new standalone
                // plan drops PartnerWork, and an existing plan keeps its own type. System types
                // are then dropped, and the rest stay only if the appointment's work source lists
                // them; e.g. an existing plan of type 100 keeps 100. The second OrderBy is the
                // primary sort and OrderBy is stable, so system types go last and names are sorted
                // within each group.
                return _workTypeDial.Where(i =>
                    {
                        var id = i.ID;
                        if (id == int.MinValue)
                            return true;
                        if (isNew && IsStandalone && id == WorkType.ID.PartnerWork)
                            return false;
                        if (!isNew && modelIDWorkType == id)
                            return true;
                        if (IsSystemWorkType(id))
                            return false;
                        var workSource = _workSourceDial?.GetEntry("ID", SourceAppointment.ResourceId is int resourceId ? resourceId : int.MinValue);
                        return
                        workSource?.IDWorkTypeList?.Contains(id) == true;
                    }
                    ).OrderBy(i => i.Name).OrderBy(i => IsSystemWorkType(i.ID)).ToArray();
            }

            private bool IsSystemWorkType(int idWorkType)
            {
                return idWorkType == 100 || idWorkType == 4000;
            }

            private async Task SetPartnerVehicleData(int idContactVehicle, string spz)
            {
                // Owner and branch come from the signed-in user and scope the vehicle and
                // wheel-store lookups.
                int idOwner = AvalancheX.ApplicationContext.User.Identity.IDOwner;
                int idBranch = AvalancheX.ApplicationContext.User.Identity.IDBranch;
                var contactVehicle = idContactVehicle != int.MinValue ? await ContactVehicleInfo.GetAsync(idContactVehicle, idOwner) : null;
                var vwStoreColl = idContactVehicle != int.MinValue ?
                                        await VehicleWheelStoreCollection.GetAsync(idOwner, idBranch, idContactVehicle) : null;
                CustomFields["SPZ"] = spz;
                CustomFields["IDContactVehicle"] = idContactVehicle;
                CustomFields["VehicleBrandName"] = contactVehicle?.BrandName ?? string.Empty;
                CustomFields[nameof(VehicleDriverName)] = contactVehicle?.DriverName ?? string.Empty;
                CustomFields[nameof(VehicleDriverPhone)] = contactVehicle?.DriverPhone ?? string.Empty;
                // The summary is requested with argument 10 and trimmed at the end; with no
                // vehicle the field is an empty string.
                CustomFields[nameof(StoreLocationSummary)] = vwStoreColl?.GetStoreLocationSummary(10)?.TrimEnd() ?? string.Empty;
            }

            /// <summary>
            /// Unlike the two-argument overload, this one also sets the customer ID from
            /// idContactOwner and the customer name from the vehicle's owner. It writes the km
            /// fields only when kmStateUpdated is true.
            /// </summary>
            private async Task SetPartnerVehicleData(int idContactVehicle, int idContactOwner, string spz, int kmState, bool kmStateUpdated)
            {
                int idOwner = AvalancheX.ApplicationContext.User.Identity.IDOwner;
                int idBranch = AvalancheX.ApplicationContext.User.Identity.IDBranch;
                var contactVehicle = idContactVehicle != int.MinValue ? await ContactVehicleInfo.GetAsync(idContactVehicle, idOwner) : null;
                var vwStoreColl = idContactVehicle != int.MinValue ? await VehicleWheelStoreCollection.GetAsync(idOwner, idBranch, idContactVehicle) : null;
                CustomFields["SPZ"] = spz;
                CustomFields["IDContactVehicle"] = idContactVehicle;
                CustomFields["IDContactCustomer"] = idContactOwner;
                CustomFields[nameof(CustomerName)] = contactVehicle?.OwnerName ?? string.Empty;
                CustomFields["VehicleBrandName"] = contactVehicle?.BrandName ?? string.Empty;
                CustomFields[nameof(VehicleDriverName)] = contactVehicle?.DriverName ?? string.Empty;
                CustomFields[nameof(VehicleDriverPhone)] = contactVehicle?.DriverPhone ?? string.Empty;
                CustomFields[nameof(StoreLocationSummary)] = vwStoreColl?.GetStoreLocationSummary(10)?.TrimEnd() ?? string.Empty;
                // Because the km fields are written only when flagged, a false flag keeps their
                // earlier values.
                if (kmStateUpdated)
                {
                    CustomFields["DocKMState"] = kmState;
                    CustomFields["DocKMStateUpdated"] = kmStateUpdated;
                }
            }
        }

        /// <summary>
        /// Label row for the scheduler, whose property names must match the label mappings in
        /// InitializeScheduler.
        /// </summary>
        private class LabelItem
        {
            public int ID { get; set; }
            public string Name { get; set; } = string.Empty;
            public string BackgroundCssClass { get; set; } = string.Empty;
            public System.Drawing.Color Color { get; set; }

            public LabelItem()
            {
                // Fallback label with ID -1 and the label-simple class.
                ID = -1;
                Name = string.Empty;
                BackgroundCssClass = "label-simple";
                Color = System.Drawing.ColorTranslator.FromHtml("#33bab1");
            }

            public LabelItem(DialEntry entry)
            {
                ID = entry.ID;
                Name = entry.Name;
                // The CSS class is "label-" plus the dial code, e.g. OrderOutWorkReady gives
                // label-OrderOutWorkReady. Each known work flag code has its own color, and any
                // other code gets a shared one.
                BackgroundCssClass = $"label-{entry.Code}";
                Color = entry.Code switch
                {
                    "OrderOutWorkUnchecked" => System.Drawing.ColorTranslator.FromHtml("#b9c0cb"),
                    "OrderOutWorkReady" => System.Drawing.ColorTranslator.FromHtml("#55abe5"),
                    "OrderOutWorkStarted" => System.Drawing.ColorTranslator.FromHtml("#a895e2"),
                    "OrderOutWorkFinished" => System.Drawing.ColorTranslator.FromHtml("#fff100"),
                    "OrderOutWorkDeferred" => System.Drawing.ColorTranslator.FromHtml("#f07d88"),
                    _ => System.Drawing.ColorTranslator.FromHtml("#5fbe7d"),
                };
            }
        }

        #endregion
    }
}
