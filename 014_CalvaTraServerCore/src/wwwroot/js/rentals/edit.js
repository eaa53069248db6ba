/*
 * The rental edit screen (/rentals/scheduler/rentalEdit?id=): bill-to and deliver-to, dates, notes, status,
 * contract, contract length, the rental lines, signatures. Everything goes through api/rentals/scheduler and
 * api/rentals/agreements. rentalId is the global the item-log partial also uses; it is set once the page
 * (with its partials, which declare it) has loaded.
 */
var rental = null;
var detailsGrid = null;
var notesTimers = {};

var rentalStatuses = [
    { text: "Not Set", value: 0 }, { text: "Reserved", value: 1 }, { text: "Booked", value: 2 },
    { text: "Active", value: 3 }, { text: "Checked In", value: 4 }, { text: "Written Out", value: 5 },
    { text: "Cancelled", value: 6 }, { text: "Voucher / Quote", value: 7 }, { text: "Quote Sent", value: 8 },
    { text: "In Progress", value: 9 }
];

function agreementsUrl(path) { return "/api/rentals/agreements/" + rentalId + (path || ""); }
function schedulerUrl(path) { return "/api/rentals/scheduler/" + path; }

function companyIdCookie() {
    var match = document.cookie.match(/(?:^|;\s*)CompanyId=([^;]*)/);
    return match ? decodeURIComponent(match[1]) : "";
}

function showAddress(prefix, address) {
    address = address || {};
    $("#" + prefix + "-name").text(address.name || "");
    $("#" + prefix + "-line1").text(address.line1 || "");
    $("#" + prefix + "-line2").text([address.line2, address.town, address.state, address.postalCode].filter(function (v) { return v; }).join(" "));
    $("#" + prefix + "-phone1").text(address.phone1 || "");
    $("#" + prefix + "-phone2").text(address.phone2 || "");
    $.each(["google", "bing", "mapquest"], function (i, map) {
        var url = "https://redirects.example/redirects/addresses/locate?map=" + map + "&line1=" + encodeURIComponent(address.line1 || "") +
            "&city=" + encodeURIComponent(address.town || "") + "&state=" + encodeURIComponent(address.state || "") + "&postal=" + encodeURIComponent(address.postalCode || "");
        $("#" + prefix + "-" + map).html($("<a target='_blank'></a>").attr("href", url).text(map));
    });
}

function loadAddresses() {
    $.get(agreementsUrl("/addresses/billing"), function (a) { showAddress("billto", a); });
    $.get(agreementsUrl("/addresses/delivery"), function (a) { showAddress("deliverto", a); });
}

function loadPrice() {
    $.get(schedulerUrl("price/" + rentalId), function (p) { $("#price").text(kendo.toString(p.total, "n2")); });
}

function refreshLines() {
    if (detailsGrid) detailsGrid.dataSource.read();
    loadPrice();
}

function loadRental() {
    $.get(schedulerUrl(rentalId + "/rental"), function (r) {
        rental = r;
        $("#rental-number").text("Rental #" + r.number);
        $("#general_notes").val(r.notes || "");
        $("#delivery_notes").val(r.deliveryNotes || "");
        $("#pickup_notes").val(r.pickupNotes || "");
        $("#customer-pickup").prop("checked", !!r.isCustomerPickup);
        $("#days_rented").val(r.days);
        $("#hours_rented").val(r.hoursAllowed);
        $("#delivery_date").data("kendoDateTimePicker").value(r.deliverBy ? new Date(r.deliverBy) : new Date(r.deliveryDate));
        $("#pickup_date").data("kendoDateTimePicker").value(new Date(r.pickupDate));
        $("#status-combobox").data("kendoComboBox").value(r.status);
        $("#contract-combobox").data("kendoComboBox").value(r.contractId);
        $("#view-signature-button").toggle(!!r.isSigned);
        $(".editor").show();
    });
}

function saveDates() {
    var delivery = $("#delivery_date").data("kendoDateTimePicker").value();
    var pickup = $("#pickup_date").data("kendoDateTimePicker").value();
    $.ajax({
        url: schedulerUrl(rentalId + "/setDates"), method: "POST", contentType: "application/json",
        data: JSON.stringify({ Delivery: delivery, Pickup: pickup, DeliverBy: delivery })
    });
}

function updateDriverNotes(e, type) {
    clearTimeout(notesTimers[type]);
    $.ajax({
        url: agreementsUrl("/notes"), method: "POST", contentType: "application/json",
        data: JSON.stringify({ Type: type, Notes: e.target.value })
    });
}

// Typing saves the notes a second after the last key, as leaving the field does.
function updateFromFunction(type) {
    var element = type === "general" ? "#general_notes" : "#" + type + "_notes";
    clearTimeout(notesTimers[type]);
    notesTimers[type] = setTimeout(function () { updateDriverNotes({ target: $(element)[0] }, type); }, 1000);
}

function displayLogWindow() {
    openLogWindow({ rentalId: rentalId, status: rental ? rental.status : null, number: rental ? rental.number : "" });
}

function signLink() {
    return window.location.origin + "/rentals/guest/customersign/" + rentalId + "?cs=true&companyId=" + encodeURIComponent(companyIdCookie());
}

// Texts the customer the link to the signature pad.
function sendMessage() {
    if (!window.confirm("Send the customer a link to review and sign the contract?")) return;
    $.ajax({
        url: agreementsUrl("/message"), method: "POST", contentType: "application/json",
        data: JSON.stringify({ Body: "Please review and sign your rental contract here: " + signLink() }),
        success: function () { alert("Message sent."); },
        error: function () { alert("The message could not be sent."); }
    });
}

// Collects a new signature at the counter, in a new window.
function getCounterSignature() {
    window.open("/rentals/guest/customersign/" + rentalId + "?ns=true");
}

function openPicker(title, url, textField, post, prefix) {
    var element = $("<div><input style='width:100%' /></div>").appendTo("body");
    var win = element.kendoWindow({ title: title, width: "450px", modal: true, close: function () { setTimeout(function () { win.destroy(); }, 0); } }).data("kendoWindow");
    element.find("input").kendoComboBox({
        dataTextField: textField, dataValueField: "id", filter: "contains", minLength: 1, autoBind: false,
        placeholder: "Type to search...",
        dataSource: { type: "json", serverFiltering: true, transport: { read: { url: url } } },
        select: function (e) {
            $.post(agreementsUrl(post + "?customerId=" + encodeURIComponent(e.dataItem.id)), function (address) {
                showAddress(prefix, address);
                refreshLines();
            });
            win.close();
        }
    });
    win.center().open();
}

function detailItemEditor(container, options) {
    $('<input name="' + options.field + '" data-bind="value:' + options.field + '" />')
        .appendTo(container)
        .kendoComboBox({
            dataTextField: "description", dataValueField: "id", filter: "contains", valuePrimitive: true,
            dataSource: { transport: { read: { url: schedulerUrl(options.model.itemId && options.model.itemId.indexOf("DE") === 0 ? "deliveryitems" : "items") } } },
            select: function (e) {
                options.model.set("price", e.dataItem.listPrice);
                options.model.set("itemDescription", e.dataItem.description);
            }
        });
}

$(function () {
    rentalId = new URL(window.location.href).searchParams.get("id");
    deleteWindow = $("#deleteWindow").kendoWindow({ title: "Delete Item?", visible: false, modal: true, width: "400px" }).data("kendoWindow");
    var deleteTemplate = kendo.template($("#deleteWindowTemplate").html());

    $("#delivery_date").kendoDateTimePicker({ change: saveDates });
    $("#pickup_date").kendoDateTimePicker({ change: saveDates });

    $("#status-combobox").kendoComboBox({
        dataTextField: "text", dataValueField: "value", dataSource: rentalStatuses,
        change: function () {
            var state = this.value();
            if (state === "") return;
            var text = Number(state) === 3 && window.confirm("Text the customer that the equipment was delivered?");
            $.get(schedulerUrl(rentalId + "/setrentalstate/" + state + "?text=" + text));
        }
    });

    $("#contract-combobox").kendoComboBox({
        dataTextField: "name", dataValueField: "id",
        dataSource: { transport: { read: { url: schedulerUrl("contracts") } } },
        change: function () {
            if (this.value()) $.get(schedulerUrl(rentalId + "/contracts/" + encodeURIComponent(this.value())));
        }
    });

    $("#rental-type-combobox").kendoComboBox({
        dataTextField: "name", dataValueField: "id",
        dataSource: { transport: { read: { url: "/api/rentals/agreements/types" } } },
        select: function (e) {
            $("#days_rented").val(e.dataItem.days).trigger("change");
            $("#hours_rented").val(e.dataItem.hoursAllowed).trigger("change");
        }
    });

    $("#days_rented").on("change", function () { $.post(agreementsUrl("/changeDays?days=" + (Number(this.value) || 0))); });
    $("#hours_rented").on("change", function () { $.post(agreementsUrl("/changeHours?hours=" + (Number(this.value) || 0))); });
    $("#customer-pickup").on("change", function () {
        $.post(agreementsUrl("/customerPickup?pickup=" + this.checked), function () { loadAddresses(); refreshLines(); });
    });

    $("#billtoedit").kendoButton({ click: function () { openPicker("Bill To", schedulerUrl("customers/search"), "name", "/changecustomer", "billto"); } });
    $("#delivertoedit").kendoButton({ click: function () { openPicker("Deliver To", schedulerUrl("names/search"), "fullName", "/changename", "deliverto"); } });

    var detailsUrl = agreementsUrl("/details");
    detailsGrid = $("#grid").kendoGrid({
        dataSource: {
            transport: {
                read: { url: detailsUrl },
                update: { url: detailsUrl, method: "PUT", contentType: "application/json" },
                create: { url: detailsUrl, method: "POST", contentType: "application/json" },
                destroy: { url: detailsUrl, method: "DELETE", contentType: "application/json" },
                parameterMap: function (data, operation) {
                    if (operation !== "read") return kendo.stringify(data);
                }
            },
            requestEnd: function (e) {
                if (e.type !== "read") setTimeout(refreshLines, 0);
            },
            schema: {
                model: {
                    id: "id",
                    fields: {
                        id: { editable: false, nullable: true },
                        itemId: { type: "string" },
                        itemDescription: { editable: false },
                        quantity: { type: "number", defaultValue: 1 },
                        price: { type: "number" },
                        extendedPrice: { type: "number", editable: false },
                        taxMode: { editable: false }
                    }
                }
            }
        },
        toolbar: [{ name: "create", text: "Add Item" }],
        editable: "popup",
        save: function (e) { e.model.extendedPrice = e.model.quantity * e.model.price; },
        columns: [
            { field: "itemId", title: "Item", width: "140px", editor: detailItemEditor },
            { field: "itemDescription", title: "Description" },
            { field: "quantity", title: "Quantity", width: "90px" },
            { field: "price", title: "Price", width: "110px", template: "#= kendo.toString(price, 'n2') #" },
            { field: "extendedPrice", title: "Extended", width: "110px", template: "#= kendo.toString(extendedPrice, 'n2') #" },
            { command: { template: "<a class='k-grid-edit' title='Edit'><span class='k-icon k-i-edit'></span></a>" }, width: "35px" },
            {
                command: {
                    name: "confirm-delete",
                    template: "<a class='k-grid-confirm-delete' title='Delete'><span class='k-icon k-i-trash'></span></a>",
                    click: function (e) {
                        var data = this.dataItem($(e.target).closest("tr"));
                        deleteWindow.content(deleteTemplate(data));
                        deleteWindow.center().open();
                        $("#yesButton").on("click", function () {
                            detailsGrid.dataSource.remove(data);
                            detailsGrid.dataSource.sync();
                            deleteWindow.close();
                        });
                        $("#noButton").on("click", function () { deleteWindow.close(); });
                    }
                },
                width: "35px"
            }
        ]
    }).data("kendoGrid");

    loadRental();
    loadAddresses();
    loadPrice();
});
