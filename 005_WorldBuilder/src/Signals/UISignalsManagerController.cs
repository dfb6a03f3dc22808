/*
 * Builds and drives the Signals page: a type filter and search box, a table of existing signals
 * whose cells edit each signal in place, and a bottom row for creating a new signal. BuildPage
 * builds everything and then calls Search, which asks SignalsManager for name matches, drops those
 * whose type is not among the selected tabs, and refills the table. Search runs again on every
 * filter or search change, after a deletion and after a successful creation. The create row shares
 * two fields, m_CreateSignalType and the boxed m_DefaultValue: the type dropdown and default-value
 * widgets write them, and CreateEvent reads them when Create is clicked.
 */
using UnityEngine;
using UnityEngine.UIElements;
using System.Collections.Generic;
using WorldBuilder.UI;
using WorldBuilder.Plugins;
using WorldBuilder.Core.Commands;
using System;
using System.Linq;
using WorldBuilder.Core.Components;
using System.Collections;

namespace WorldBuilder.Signals
{
    // This class handles all the UI for the signals manager.
    public class UISignalsManagerController : MonoBehaviour
    {
        /// <summary>
        /// Scene references assigned in the inspector. The factory builds most widgets, and the
        /// reference provider supplies the popup system, a second element factory and icons.
        /// </summary>
        [SerializeField] ReferenceProvider m_ReferenceProvider;
        [SerializeField] UIElementFactory m_ElementFactory;
        [SerializeField] SignalsManager m_SignalsManager;
        /// <summary>
        /// Supplies the object list behind the Object default-value dropdowns in both the table
        /// rows and the create row.
        /// </summary>
        [SerializeField] ObjectManager m_ObjectManager;

        // Setup
        const string FANCY_TEXT_FIELD_STYLE_NAME = "text-field-fancy";
        /// <summary>
        /// USS class names added to the hand-built FloatFields and TextFields. Table cells also get
        /// the no-border variants, while create-row fields do not.
        /// </summary>
        const string NO_BORDER_TEXT_FIELD_STYLE_NAME = "text-field-no-border";
        const string NO_MARGIN_TEXT_FIELD_STYLE_NAME = "text-field-no-margin";
        const string FANCY_FLOAT_FIELD_STYLE_NAME = "float-field-fancy";
        const string NO_BORDER_FLOAT_FIELD_STYLE_NAME = "float-field-no-border";
        const string NO_MARGIN_FLOAT_FIELD_STYLE_NAME = "float-field-no-margin";
        const string SIGNAL_LABEL_BASE_STYLE_NAME = "signal-label-base";

        /// <summary>
        /// Type dropdown in the create row. It is rebuilt on every BuildPage.
        /// </summary>
        IUIDropdownField m_TypeSelector;
        /// <summary>
        /// Display names indexed in the order BOOL, INT, FLOAT, STRING, OBJECT.
        /// GetIndexForEventType, the filter tabs and GetSelectedSignalTypes all rely on this same
        /// order, so reordering it mislabels types and breaks filtering.
        /// </summary>
        List<string> m_SignalTypeLabels = new List<string>()
        {
            "True or False",
            "1 2 3",
            "3.141",
            "Text",
            "Object",
        };

        /// <summary>
        /// Column widths in header order: Name, Type, Always Invoke, Default Value, Actions. The
        /// table gets the whole array, and SetupCreateSection reuses entries 1 to 4 so the create
        /// row lines up under the columns.
        /// </summary>
        int[] m_Widths = new int[]
        {
            0,
            152,
            150,
            150,
            150
        };

        /// <summary>
        /// Type the Create button will use. It starts as BOOL to match the preselected dropdown
        /// entry and the initial BOOL default-value widget.
        /// </summary>
        SignalTypes m_CreateSignalType = SignalTypes.BOOL;

        /// <summary>
        /// Filter tabs, table and search field built by BuildPage. Search reads all three, so
        /// Search must not run before they exist.
        /// </summary>
        IUIMultiSelection m_SignalTypeSelection;
        IUISearchField m_SearchField;
        IUITable m_SignalList;

        /// <summary>
        /// Boxed default for the signal being created. It holds a bool, int, float, string, object
        /// entry or null, depending on the chosen type. CreateEvent applies it only when its
        /// runtime type matches the selected signal type.
        /// </summary>
        object m_DefaultValue;
        VisualElement m_CreateSection = null;
        /// <summary>
        /// Container holding the create row's default-value widget. SetCreateType empties and
        /// refills it whenever the type changes.
        /// </summary>
        VisualElement m_SetDefaultElementContainer = null;

        /// <summary>
        /// Rebuilds the whole page from scratch each time it is opened, replacing the previous
        /// widgets and the fields that point to them.
        /// </summary>
        public void BuildPage(bool open, VisualElement pageRoot)
        {
            // When the page is closing, nothing is torn down, and the old content stays in
            // pageRoot until the next open clears it.
            if (!open)
            {
                return;
            }

            pageRoot.Clear();
            m_ElementFactory.CreateLabel(pageRoot, "Signals", LabelStyles.Header1);

            VisualElement filterContainer = m_ElementFactory.CreateContainer(pageRoot, ContainerStyles.FILTER_BAR);
            filterContainer.name = "FilterContainer";

            // The order matters: the tabs, search field and table must be assigned before the
            // final Search call reads them.
            SetupSignalTypeSelector(filterContainer);
            m_ElementFactory.CreateSpaceHorizontal(filterContainer, 200);
            SetupSearchField(filterContainer);
            SetupTable(pageRoot, m_Widths);
            SetupCreateSection(pageRoot, m_Widths);

            // Fills the table once at open, using an empty search term and whatever tabs the new
            // selector starts with.
            Search();
        }

        /// <summary>
        /// Maps a signal type to the USS class that colours its type badge. Any other value, such
        /// as ALL, returns an empty class name.
        /// </summary>
        public static string GetLabelStyleNameFromSignalType(SignalTypes signalType)
        {
            switch (signalType)
            {
                case SignalTypes.BOOL:
                    return "signal-label-bool";
                case SignalTypes.INT:
                    return "signal-label-int";
                case SignalTypes.FLOAT:
                    return "signal-label-float";
                case SignalTypes.STRING:
                    return "signal-label-string";
                case SignalTypes.OBJECT:
                    return "signal-label-object";
            }

            return "";
        }

        // Setup UI
        void SetupSignalTypeSelector(VisualElement parent)
        {
            // The container's flexGrow of 0.4 gives the tabs less of the bar than the search
            // field, whose flexGrow is 1.
            VisualElement tabSelectionContainer = m_ElementFactory.CreateContainer(parent, ContainerStyles.BACKGROUND_DARKER);
            tabSelectionContainer.style.flexGrow = 0.4f;

            // Builds a multi-select tab strip, one tab per label and in label order, so tab index
            // i means label i. Each tab reruns Search both when it is selected and when it is
            // deselected.
            IUISelection multiSelection = m_ElementFactory.CreateTabSelection(tabSelectionContainer, true);
            multiSelection.Add(m_SignalTypeLabels[0], Search, Search);
            multiSelection.Add(m_SignalTypeLabels[1], Search, Search);
            multiSelection.Add(m_SignalTypeLabels[2], Search, Search);
            multiSelection.Add(m_SignalTypeLabels[3], Search, Search);
            multiSelection.Add(m_SignalTypeLabels[4], Search, Search);
            multiSelection.Root.style.paddingTop = 0;
            multiSelection.Root.style.paddingBottom = 0;
            multiSelection.Root.style.flexGrow = 1;

            // The cast assumes the factory returned a multi-selection because the second argument
            // passed true. Otherwise InvalidCastException is thrown here.
            m_SignalTypeSelection = (IUIMultiSelection)multiSelection;
        }

        void SetupSearchField(VisualElement parent)
        {
            m_SearchField = m_ElementFactory.CreateSearchField(parent, "#SEARCH_ASSET_BROWSER");
            m_SearchField.Container.style.flexGrow = 1;
            m_SearchField.TextField.style.flexGrow = 1;

            // Search is triggered both by the field's own search event and by every text change,
            // so the table follows typing live. The search term is always read back from the
            // TextField rather than taken from the event argument.
            m_SearchField.OnSearch += (string searchTerm) => Search();
            m_SearchField.TextField.RegisterValueChangedCallback((ChangeEvent<string> evt) => Search());
        }

        /// <summary>
        /// Two-stage filter. The manager matches by name, then the type tabs prune the result. With
        /// no tab selected, every type passes; for example, selecting only the "Text" and "Object"
        /// tabs keeps STRING and OBJECT signals.
        /// </summary>
        void Search()
        {
            // Filter by name
            List<SignalBase> events = m_SignalsManager.Search(m_SearchField.TextField.value);

            // Filter by signal types.
            List<SignalTypes> selectedTypes = GetSelectedSignalTypes();

            // An empty selection is treated as "all types" rather than "no types".
            if (selectedTypes.Count != 0)
            {
                // The loop walks backwards so that RemoveAt does not shift items that have not
                // been checked yet.
                for (int i = events.Count - 1; i >= 0; i--)
                {
                    if (!selectedTypes.Contains(events[i].SignalType))
                        events.RemoveAt(i);
                }
            }

            // The table is cleared and fully rebuilt on every search, so row widgets are never
            // reused, and their callbacks are recreated with each rebuild.
            m_SignalList.Clear();

            foreach (var signal in events)
            {
                m_SignalList.Add(CreateSignalTableEntry(signal));
            }
        }

        void SetupTable(VisualElement parent, int[] widths)
        {
            // Setup Header
            VisualElement container = m_ElementFactory.CreateContainer(parent, ContainerStyles.ROUNDED_BORDER_DARK_BACKGROUND_SHADOW_HORIZONTAL_PADDING_SCROLL);
            container.style.flexGrow = 1;

            string[] titles = new string[]
            {
                "Name",
                "Type",
                "Always Invoke",
                "Default Value",
                "Actions",
            };

            // The five titles must match, in order, the five cells returned by
            // CreateSignalTableEntry and the five entries of widths.
            m_SignalList = m_ElementFactory.CreateTable(container, titles, widths, TableStyles.SHOW_HEADER, TableLabelStyles.SHOW_HEADER, TableEntryStyles.SHOW_CELL_BORDERS);
        }

        /// <summary>
        /// Builds one table row whose widgets write straight into the given signal, with no save
        /// step. Cells are returned in header order.
        /// </summary>
        VisualElement[] CreateSignalTableEntry(SignalBase evt)
        {
            TextField nameField = m_ElementFactory.CreateTextField(null, "", TextFieldStyles.BACKGROUND_LIGHT_START_REVERSED_ALIGNED_INDENTED);
            nameField.value = evt.Name;
            // Renames on every value change. A clash with an existing name shows an error and puts
            // the field back to the signal's current name without raising another change event, so
            // the signal keeps its old name.
            nameField.RegisterValueChangedCallback(callEvent =>
            {
                if (m_SignalsManager.ValueNameExists(callEvent.newValue))
                {
                    m_ReferenceProvider.PopupSystem.ShowErrorPopup($"Event with the name \"{callEvent.newValue}\" already exists.");
                    nameField.SetValueWithoutNotify(evt.Name);
                    return;
                }

                evt.SetName(callEvent.newValue);
            });
            nameField.style.flexGrow = 1;

            VisualElement typeContainer = new VisualElement();
            typeContainer.style.flexGrow = 1;
            Label typeLabel = new Label();
            typeContainer.Add(typeLabel);
            // GetIndexForEventType picks the matching entry from the shared label list. The badge
            // gets the base class plus the per-type colour class.
            typeLabel.text = m_SignalTypeLabels[GetIndexForEventType(evt.SignalType)];
            typeLabel.AddToClassList(SIGNAL_LABEL_BASE_STYLE_NAME);
            typeLabel.AddToClassList(GetLabelStyleNameFromSignalType(evt.SignalType));
            Toggle alwaysInvokeToggle = m_ElementFactory.CreateToggle(null, "", evt.AlwaysInvoke, ToggleStyles.Fancy, "", "");
            // The toggle starts from the signal's current AlwaysInvoke value and writes each
            // change back directly.
            alwaysInvokeToggle.RegisterValueChangedCallback(callEvent => evt.SetAlwaysInvoke(callEvent.newValue));

            VisualElement changeDefaultValueContainer = new VisualElement() { };
            changeDefaultValueContainer.style.flexGrow = 1;
            // The default-value cell depends on the signal type. See
            // CreateChangeDefaultValueElement.
            CreateChangeDefaultValueElement(changeDefaultValueContainer, evt);

            VisualElement actionsContainer = new VisualElement() { };
            actionsContainer.style.flexDirection = FlexDirection.Row;
            Button removeButton = m_ReferenceProvider.ElementFactory.CreateButton(actionsContainer, "", ButtonStyles.FOLD_OUT_VERTICAL, "", "#REMOVE_ASSET", m_ReferenceProvider.IconProvider.GetIconByName("DeleteAsset"));
            // Removal goes through AskForRemoveCommand rather than deleting directly. Deleting the
            // signal and refreshing the table are wrapped in onRemove, which the command receives
            // together with the signal's name.
            removeButton.clicked += () =>
            {
                Action onRemove = () =>
                {
                    m_SignalsManager.Delete(evt);
                    // The table is rebuilt from the manager after deletion so the removed row
                    // disappears.
                    Search();
                };
                AskForRemoveCommand removeCommand = new AskForRemoveCommand(evt.Name, "Remove Value", onRemove);
                removeCommand.Execute();
            };


            // Cell order matches the titles: name, type, always-invoke, default value, actions.
            return new VisualElement[] { nameField, typeContainer, alwaysInvokeToggle, changeDefaultValueContainer, removeButton, };
        }

        /// <summary>
        /// Reads tabs 0 to 4 and maps each to the type at the same index in m_SignalTypeLabels. If
        /// no tab is selected, the list comes back empty.
        /// </summary>
        List<SignalTypes> GetSelectedSignalTypes()
        {
            List<SignalTypes> typesToSearch = new List<SignalTypes>();

            if (m_SignalTypeSelection.IsSelectedByIndex(0))
                typesToSearch.Add(SignalTypes.BOOL);
            if (m_SignalTypeSelection.IsSelectedByIndex(1))
                typesToSearch.Add(SignalTypes.INT);
            if (m_SignalTypeSelection.IsSelectedByIndex(2))
                typesToSearch.Add(SignalTypes.FLOAT);
            if (m_SignalTypeSelection.IsSelectedByIndex(3))
                typesToSearch.Add(SignalTypes.STRING);
            if (m_SignalTypeSelection.IsSelectedByIndex(4))
                typesToSearch.Add(SignalTypes.OBJECT);

            return typesToSearch;
        }

        /// <summary>
        /// Builds the creation row beneath the table. The name field grows to fill space, while the
        /// other cells take fixed widths from the table's columns.
        /// </summary>
        void SetupCreateSection(VisualElement parent, int[] widths)
        {
            m_CreateSection = m_ElementFactory.CreateContainer(parent, ContainerStyles.BORDER_BOX_PADDING_AROUND_FROSTED_GLASS);

            VisualElement nameContainer = m_ElementFactory.CreateContainer(m_CreateSection);
            nameContainer.style.flexGrow = 1;
            nameContainer.style.marginRight = 6;
            nameContainer.style.justifyContent = Justify.Center;
            TextField nameField = m_ElementFactory.CreateTextField(nameContainer, "", TextFieldStyles.BACKGROUND_DARK_FORMAT_REVERSED_INDENTED, "", "");
            nameField.style.marginBottom = 0;

            VisualElement typeContainer = m_ElementFactory.CreateContainer(m_CreateSection);
            typeContainer.style.width = widths[1];
            typeContainer.style.marginLeft = 2;
            typeContainer.style.marginRight = 4;
            typeContainer.style.justifyContent = Justify.Center;
            CreateTypeSelector(typeContainer);

            VisualElement alwaysInvokeContainer = m_ElementFactory.CreateContainer(m_CreateSection);
            alwaysInvokeContainer.style.width = widths[2];
            alwaysInvokeContainer.style.marginLeft = 2;
            alwaysInvokeContainer.style.marginRight = 4;
            alwaysInvokeContainer.style.justifyContent = Justify.Center;
            // New signals default to AlwaysInvoke on.
            Toggle alwaysInvokeToggle = m_ElementFactory.CreateToggle(alwaysInvokeContainer, "", true, ToggleStyles.Fancy, "", "");

            m_SetDefaultElementContainer = m_ElementFactory.CreateContainer(m_CreateSection);
            m_SetDefaultElementContainer.style.width = widths[3];
            m_SetDefaultElementContainer.style.marginLeft = 2;
            m_SetDefaultElementContainer.style.marginRight = 4;
            m_SetDefaultElementContainer.style.justifyContent = Justify.Center;
            // Starts with the BOOL widget, which also sets m_DefaultValue to true, matching
            // m_CreateSignalType's initial value.
            CreateSetDefaultValueElement(m_SetDefaultElementContainer, SignalTypes.BOOL);

            VisualElement actionsContainer = m_ElementFactory.CreateContainer(m_CreateSection);
            // The extra 36 is added to the Actions column width for the Create button cell.
            actionsContainer.style.width = widths[4] + 36;
            actionsContainer.style.marginLeft = 2;
            actionsContainer.style.justifyContent = Justify.Center;
            Button createButton = m_ElementFactory.CreateButton(
                actionsContainer, "Create", ButtonStyles.PRIMARY, "", "");
            // Values are read when clicked, not when built. The name and toggle come from the
            // widgets, and the type comes from m_CreateSignalType, which SetCreateType keeps
            // current.
            createButton.clicked += () => CreateEvent(nameField.value, m_CreateSignalType, alwaysInvokeToggle.value);
            createButton.style.flexGrow = 1;
        }

        /// <summary>
        /// Fills the create row's type dropdown with every signal type except ALL, in enum order,
        /// and preselects BOOL.
        /// </summary>
        void CreateTypeSelector(VisualElement parent)
        {
            m_TypeSelector = m_ElementFactory.CreateDropdownField(parent,
                null,
                DropdownStyles.BACKGROUND_LIGHT_SHADOW_ROUNDED,
                true);
            m_TypeSelector.Root.style.flexGrow = 0;
            // Distinct ensures that enum members sharing a numeric value add only one entry.
            foreach (SignalTypes type in Enum.GetValues(typeof(SignalTypes)).Cast<SignalTypes>().Distinct())
            {
                if (type == SignalTypes.ALL)
                    continue;
                // Since C# 5 each foreach iteration captures its own type, so each entry's
                // callback passes its own type to SetCreateType. An enum value outside the five
                // handled by GetIndexForEventType would show the first label.
                m_TypeSelector.AddEntry(m_SignalTypeLabels[GetIndexForEventType(type)], type == SignalTypes.BOOL, null,
                    () =>
                    {
                        SetCreateType(type);
                    });
            }
        }

        /// <summary>
        /// Replaces the default-value widget for a newly chosen type and resets m_DefaultValue to
        /// match what that widget first shows. That keeps CreateEvent correct even if the user
        /// never touches the widget.
        /// </summary>
        void CreateSetDefaultValueElement(VisualElement parent, SignalTypes signalType)
        {
            switch (signalType)
            {
                case SignalTypes.BOOL:
                    // This must be a boxed bool for the BOOL branch of CreateEvent to apply it.
                    m_DefaultValue = true;
                    CreateSetBooleanDefaultValueSelector(parent);
                    break;
                case SignalTypes.INT:
                    m_DefaultValue = 0;
                    CreateSetIntDefaultValueField(parent);
                    break;
                case SignalTypes.FLOAT:
                    m_DefaultValue = 0.0f;
                    CreateSetFloatDefaultValueField(parent);
                    break;
                case SignalTypes.STRING:
                    m_DefaultValue = string.Empty;
                    CreateSetStringDefaultValueField(parent);
                    break;
                case SignalTypes.OBJECT:
                    // With no objects this is null, so CreateEvent's type check fails and no
                    // default is applied. The selector below then builds nothing.
                    m_DefaultValue = m_ObjectManager.Objects.Count > 0 ? m_ObjectManager.Objects[0] : null;
                    CreateSetObjectDefaultValueSelector(parent);
                    break;
            }
        }

        /// <summary>
        /// Dropdown with True preselected, matching the true already stored in m_DefaultValue. Each
        /// entry writes its own value.
        /// </summary>
        void CreateSetBooleanDefaultValueSelector(VisualElement parent)
        {
            IUIDropdownField boolField = m_ElementFactory.CreateDropdownField(parent,
                null,
                DropdownStyles.BACKGROUND_LIGHT_SHADOW_ROUNDED,
                true);
            boolField.Root.style.flexGrow = 0;

            // The second argument marks the preselected entry, so only True starts selected.
            boolField.AddEntry("True", true, null,
                () =>
                {
                    m_DefaultValue = true;
                });
            boolField.AddEntry("False", false, null,
                () =>
                {
                    m_DefaultValue = false;
                });
        }

        /// <summary>
        /// An integer editor built on a FloatField. Each change is rounded and stored as a boxed
        /// int, so CreateEvent's int check matches.
        /// </summary>
        void CreateSetIntDefaultValueField(VisualElement parent)
        {
            FloatField floatField = new FloatField();
            floatField.RegisterValueChangedCallback((evt) =>
            {
                // For example, typing 2.6 gives 3. The rounded value is written back without
                // notification so the field shows the integer and does not trigger itself again.
                int evtValue = Mathf.RoundToInt(evt.newValue);
                floatField.SetValueWithoutNotify(evtValue);
                m_DefaultValue = evtValue;
            }
            );

            // The widget is added before the classes are applied. A FloatField starts at 0, which
            // matches the 0 stored in m_DefaultValue.
            parent.Add(floatField);
            floatField.AddToClassList(FANCY_FLOAT_FIELD_STYLE_NAME);
            floatField.AddToClassList(NO_MARGIN_FLOAT_FIELD_STYLE_NAME);
            floatField.style.flexGrow = 1;
        }

        /// <summary>
        /// Same as the int editor but without rounding. It stores a boxed float, which
        /// CreateEvent's float check requires.
        /// </summary>
        void CreateSetFloatDefaultValueField(VisualElement parent)
        {
            FloatField floatField = new FloatField();
            floatField.RegisterValueChangedCallback((evt) =>
            {
                floatField.SetValueWithoutNotify(evt.newValue);
                m_DefaultValue = evt.newValue;
            }
            );

            parent.Add(floatField);
            floatField.AddToClassList(FANCY_FLOAT_FIELD_STYLE_NAME);
            floatField.AddToClassList(NO_MARGIN_FLOAT_FIELD_STYLE_NAME);
            floatField.style.flexGrow = 1;
        }

        /// <summary>
        /// Free-text default. Every change, including an empty string, is stored.
        /// </summary>
        void CreateSetStringDefaultValueField(VisualElement parent)
        {
            TextField textField = new TextField();
            textField.RegisterValueChangedCallback((evt) =>
            {
                textField.SetValueWithoutNotify(evt.newValue);
                m_DefaultValue = evt.newValue;
            }
            );

            parent.Add(textField);
            textField.AddToClassList(FANCY_TEXT_FIELD_STYLE_NAME);
            textField.AddToClassList(NO_MARGIN_TEXT_FIELD_STYLE_NAME);
            textField.style.flexGrow = 1;
        }

        /// <summary>
        /// Dropdown of all current objects. The first is preselected, matching the first object
        /// placed in m_DefaultValue.
        /// </summary>
        void CreateSetObjectDefaultValueSelector(VisualElement parent)
        {
            // With no objects there is nothing to choose, and m_DefaultValue was already set to
            // null.
            if (m_ObjectManager.Objects.Count == 0)
            {
                return;
            }

            IUIDropdownField entityField = m_ElementFactory.CreateDropdownField(parent,
                null,
                DropdownStyles.BACKGROUND_LIGHT_SHADOW_ROUNDED,
                true);
            entityField.Root.style.flexGrow = 0f;
           
            // Each entry's callback captures its own object and stores that object itself, not its
            // name, as the default.
            foreach (var entity in m_ObjectManager.Objects)
            {
                entityField.AddEntry(entity.Name, entity == m_ObjectManager.Objects[0], null,
                () =>
                {
                    m_DefaultValue = entity;
                });
            }
        }

        /// <summary>
        /// Builds the editable default-value cell for an existing signal. Each branch casts to the
        /// concrete class for its SignalType, so a signal whose reported type does not match its
        /// class throws InvalidCastException.
        /// </summary>
        void CreateChangeDefaultValueElement(VisualElement parent, SignalBase signal)
        {
            switch (signal.SignalType)
            {
                case SignalTypes.BOOL:
                    CreateChangeBoolDefaultValueElement(parent, (BoolSignal)signal);
                    break;
                case SignalTypes.INT:
                    CreateChangeIntDefaultValueElement(parent, (IntSignal)signal);
                    break;
                case SignalTypes.FLOAT:
                    CreateChangeFloatDefaultValueElement(parent, (FloatSignal)signal);
                    break;
                case SignalTypes.STRING:
                    CreateChangeStringDefaultValueElement(parent, (StringSignal)signal);
                    break;
                case SignalTypes.OBJECT:
                    CreateChangeObjectDefaultValueElement(parent, (ObjectSignal)signal);
                    break;
            }
        }

        /// <summary>
        /// True/False dropdown. Index 0 is True and index 1 is False, chosen from the signal's
        /// current default.
        /// </summary>
        void CreateChangeBoolDefaultValueElement(VisualElement parent, BoolSignal signal)
        {
            List<string> labels = new List<string>();
            labels.Add("True");
            labels.Add("False");
            int index = 0;
            if (!signal.DefaultValue)
                index = 1;

            DropdownField boolField = m_ElementFactory.CreateDropdownField(parent,
                "",
                labels,
                index,
                DropdownStyles.BACKGROUND_LIGHT_SHADOW_ROUNDED,
                LabelStyles.CENTERED,
                "", "");

            // The signal is updated by matching the label text, so these strings must stay
            // identical to the labels above.
            boolField.RegisterValueChangedCallback((evt) =>
            {
                if (evt.newValue == "True")
                {
                    signal.SetDefaultValue(true);
                }
                else if (evt.newValue == "False")
                {
                    signal.SetDefaultValue(false);
                }
            });
        }

        /// <summary>
        /// Integer editor for an existing IntSignal. It shows the current default and writes each
        /// change back directly.
        /// </summary>
        void CreateChangeIntDefaultValueElement(VisualElement parent, IntSignal signal)
        {
            FloatField floatField = new FloatField();
            floatField.value = signal.DefaultValue;
            floatField.RegisterValueChangedCallback((evt) =>
            {
                // Rounds as the create-row field does (for example 7.4 becomes 7), then writes
                // back without notification to show the integer.
                int evtValue = Mathf.RoundToInt(evt.newValue);
                floatField.SetValueWithoutNotify(evtValue);
                signal.SetDefaultValue(evtValue);
            }
            );

            parent.Add(floatField);
            floatField.AddToClassList(FANCY_FLOAT_FIELD_STYLE_NAME);
            floatField.AddToClassList(NO_MARGIN_FLOAT_FIELD_STYLE_NAME);
            floatField.AddToClassList(NO_BORDER_FLOAT_FIELD_STYLE_NAME);
            floatField.style.flexGrow = 1;
        }

        /// <summary>
        /// Float editor for an existing FloatSignal. It writes each change back unrounded.
        /// </summary>
        void CreateChangeFloatDefaultValueElement(VisualElement parent, FloatSignal signal)
        {
            FloatField floatField = new FloatField();
            floatField.value = signal.DefaultValue;
            floatField.RegisterValueChangedCallback((evt) =>
            {
                floatField.SetValueWithoutNotify(evt.newValue);
                signal.SetDefaultValue(evt.newValue);
            }
            );

            parent.Add(floatField);
            floatField.AddToClassList(FANCY_FLOAT_FIELD_STYLE_NAME);
            floatField.AddToClassList(NO_MARGIN_FLOAT_FIELD_STYLE_NAME);
            floatField.AddToClassList(NO_BORDER_FLOAT_FIELD_STYLE_NAME);
            floatField.style.flexGrow = 1;
        }

        /// <summary>
        /// Text editor for an existing StringSignal. Every keystroke updates the default.
        /// </summary>
        void CreateChangeStringDefaultValueElement(VisualElement parent, StringSignal signal)
        {
            TextField textField = new TextField();
            textField.value = signal.DefaultValue;
            textField.RegisterValueChangedCallback((evt) =>
            {
                textField.SetValueWithoutNotify(evt.newValue);
                signal.SetDefaultValue(evt.newValue);
            }
            );

            parent.Add(textField);
            textField.AddToClassList(FANCY_TEXT_FIELD_STYLE_NAME);
            textField.AddToClassList(NO_MARGIN_TEXT_FIELD_STYLE_NAME);
            textField.AddToClassList(NO_BORDER_TEXT_FIELD_STYLE_NAME);
            textField.style.flexGrow = 1;
        }

        /// <summary>
        /// Dropdown of all object names. It preselects the signal's current default and writes the
        /// chosen object back.
        /// </summary>
        void CreateChangeObjectDefaultValueElement(VisualElement parent, ObjectSignal signal)
        {
            List<string> labels = new List<string>();
            // Stays at 0 when the current default is not among the objects, for example when it is
            // null, so the first object is shown although the signal's default is unchanged.
            int index = 0;
            for (int i = 0; i < m_ObjectManager.Objects.Count; i++)
            {
                ObjectIdentifierData entity = m_ObjectManager.Objects[i];
                labels.Add(entity.Name);
                if (entity == signal.DefaultValue)
                {
                    index = i;
                }
            }

            DropdownField selectionField = m_ElementFactory.CreateDropdownField(parent,
                "",
                labels,
                index,
                DropdownStyles.BACKGROUND_LIGHT_SHADOW_ROUNDED,
                LabelStyles.CENTERED,
                "", "");

            // The chosen label is mapped back to an object by scanning the object list. The first
            // object whose name matches wins, so with duplicate names the earlier one is always
            // chosen.
            selectionField.RegisterValueChangedCallback((evt) =>
            {
                foreach (var entity in m_ObjectManager.Objects)
                {
                    if (entity.name == evt.newValue)
                    {
                        signal.SetDefaultValue(entity);
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Called from the type dropdown. The type is stored first, then the old widget is removed
        /// and a new one built, which also resets m_DefaultValue for the new type.
        /// </summary>
        void SetCreateType(SignalTypes signalType)
        {
            m_CreateSignalType = signalType;
            m_SetDefaultElementContainer.Clear();
            CreateSetDefaultValueElement(m_SetDefaultElementContainer, signalType);
        }

        /// <summary>
        /// Validates the name, builds the concrete signal for the selected type, applies the
        /// pending default if its boxed type fits, registers the signal, and refreshes the table.
        /// </summary>
        void CreateEvent(string name, SignalTypes signalType, bool alwaysInvoke)
        {
            // Null or empty names are rejected with a popup, and nothing is created.
            if (string.IsNullOrEmpty(name))
            {
                m_ReferenceProvider.PopupSystem.ShowErrorPopup("Event Name can't be empty");
                return;
            }

            // Duplicate names are rejected with the same check used when renaming in the table.
            if (m_SignalsManager.ValueNameExists(name))
            {
                m_ReferenceProvider.PopupSystem.ShowErrorPopup($"Event with the name \"{name}\" already exists.");
                return;
            }

            switch (signalType)
            {
                case SignalTypes.BOOL:
                    BoolSignal boolSignal = new BoolSignal(name, alwaysInvoke);
                    // The default is applied only when the boxed value has the exact expected
                    // type. For example, a boxed int 0 left from the INT widget would not match
                    // under FLOAT, but SetCreateType always replaces it with 0.0f first.
                    if(m_DefaultValue is bool value)
                    {
                        boolSignal.SetDefaultValue(value);
                        boolSignal.SetToDefaultValue();
                    }
                    m_SignalsManager.Add(boolSignal);
                    break;
                case SignalTypes.INT:
                    IntSignal intSignal = new IntSignal(name, alwaysInvoke);
                    if (m_DefaultValue is int intValue)
                    {
                        intSignal.SetDefaultValue(intValue);
                        intSignal.SetToDefaultValue();
                    }
                    m_SignalsManager.Add(intSignal);
                    break;
                case SignalTypes.FLOAT:
                    FloatSignal floatSignal = new FloatSignal (name, alwaysInvoke);
                    if (m_DefaultValue is float floatValue)
                    {
                        floatSignal.SetDefaultValue(floatValue);
                        floatSignal.SetToDefaultValue();
                    }
                    m_SignalsManager.Add(floatSignal);
                    break;
                case SignalTypes.STRING:
                    StringSignal stringSignal = new StringSignal(name, alwaysInvoke);
                    if (m_DefaultValue is string stringValue)
                    {
                        stringSignal.SetDefaultValue(stringValue);
                        stringSignal.SetToDefaultValue();
                    }
                    m_SignalsManager.Add(stringSignal);
                    break;
                case SignalTypes.OBJECT:
                    // A null default, when no objects existed, fails the type check, so the signal
                    // is added without SetDefaultValue being called.
                    ObjectSignal objectSignal = new ObjectSignal(name, alwaysInvoke);
                    if (m_DefaultValue is ObjectIdentifierData objectValue)
                    {
                        objectSignal.SetDefaultValue(objectValue);
                        objectSignal.SetToDefaultValue();
                    }
                    m_SignalsManager.Add(objectSignal);
                    break;
            }

            // The table is refreshed under the current filters, so a new signal whose type is
            // filtered out does not appear. The create row keeps its entered values.
            Search();
        }

        /// <summary>
        /// Converts a type to its index in m_SignalTypeLabels and the filter tabs. The cases must
        /// follow the order BOOL, INT, FLOAT, STRING, OBJECT.
        /// </summary>
        int GetIndexForEventType(SignalTypes signalType)
        {
            switch (signalType)
            {
                case SignalTypes.BOOL:
                    return 0;
                case SignalTypes.INT:
                    return 1;
                case SignalTypes.FLOAT:
                    return 2;
                case SignalTypes.STRING:
                    return 3;
                case SignalTypes.OBJECT:
                    return 4;
            }
            // Any other type, such as ALL, falls back to index 0, the first label.
            return 0;
        }

        IEnumerator SetMenuPositionCoroutine(UIDropdownMenu menu, Vector2 offset)
        {
            yield return new WaitUntil(() =>
            {
                return menu.Button.worldBound.position != Vector2.zero;
            });
            Vector2 pos = menu.Button.worldBound.position + offset;
            menu.SetOpeningPosition(pos);
        }

        string GetDefaultValueAsString(SignalBase evt)
        {
            switch (evt.SignalType)
            {
                case SignalTypes.BOOL:
                    return ((BoolSignal)evt).DefaultValue.ToString();
                case SignalTypes.INT:
                    return ((IntSignal)evt).DefaultValue.ToString();
                case SignalTypes.FLOAT:
                    return ((FloatSignal)evt).DefaultValue.ToString();
                case SignalTypes.STRING:
                    return ((StringSignal)evt).DefaultValue;
                case SignalTypes.OBJECT:
                    return ((ObjectSignal)evt).DefaultValue.Name;
            }

            return "";
        }
    }
}
