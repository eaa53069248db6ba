/*
 * Stand-ins for the Kendo UI for jQuery widgets that kendo-ui-core (Apache-2.0) does not have:
 * Grid, TreeList, Scheduler, Upload, Switch and Chat. Plain jQuery widgets built on kendo-ui-core's
 * Widget, DataSource, Pager, Window, Draggable and MVVM binder, with only the options, events and
 * methods the pages call. They are no copy of the licensed widgets: layout and features are minimal.
 */
(function ($, kendo) {
    var ui = kendo.ui, Widget = ui.Widget, DataSource = kendo.data.DataSource;

    function toTemplate(t) {
        if (!t) return null;
        return typeof t === "function" ? t : kendo.template(t);
    }

    function htmlEncode(v) {
        return kendo.htmlEncode(v === null || v === undefined ? "" : String(v));
    }

    function cellText(item, field) {
        var v = kendo.getter(field, true)(item);
        if (v instanceof Date) return kendo.toString(v, "d");
        return htmlEncode(v);
    }

    /* ---------------------------------------------------------------- Grid */
    var Grid = Widget.extend({
        init: function (element, options) {
            var that = this, original = element;
            // A grid made on a <table> is drawn in a <div> that takes the table's place and id.
            if (element.nodeName === "TABLE") {
                element = $("<div></div>").attr("id", element.id).attr("class", element.className)[0];
                $(original).replaceWith(element);
            }
            Widget.fn.init.call(that, element, options);
            if (original !== element) $(original).data("kendoGrid", that);
            options = that.options;
            that.element.addClass("k-grid k-widget").empty();
            that.columns = $.map(options.columns || [], function (c) { return typeof c === "string" ? { field: c } : c; });
            if (options.toolbar) {
                that.toolbar = $('<div class="k-toolbar k-grid-toolbar"></div>').appendTo(that.element);
                $.each($.isArray(options.toolbar) ? options.toolbar : [options.toolbar], function (i, t) {
                    t = typeof t === "string" ? { name: t } : t;
                    if (t.name === "create") {
                        $('<button type="button" class="k-button k-button-icontext k-grid-add"></button>').text(t.text || "Add new record").appendTo(that.toolbar);
                    } else if (t.template) {
                        that.toolbar.append(toTemplate(t.template)({}));
                    }
                });
            }
            that.table = $('<table class="k-grid-table" style="width:100%"><thead><tr></tr></thead><tbody></tbody></table>').appendTo(
                $('<div class="k-grid-content"></div>').css(options.height ? { maxHeight: options.height, overflowY: "auto" } : {}).appendTo(that.element));
            var head = that.table.find("thead tr");
            $.each(that.columns, function (i, c) {
                var th = $('<th class="k-header"></th>').html(c.title !== undefined ? c.title : (c.field || "&nbsp;"));
                if (c.width) th.css("width", c.width);
                if (c.hidden) th.hide();
                head.append(th);
            });
            if (options.pageable) {
                that.pagerElement = $('<div class="k-pager"></div>').appendTo(that.element);
            }
            that._wire();
            that.setDataSource(options.dataSource || {}, options.autoBind === false);
        },
        options: { name: "Grid", columns: [], toolbar: null, editable: false, selectable: false, pageable: false, height: null, autoBind: true },
        events: ["change", "dataBound", "edit", "beforeEdit", "save", "remove", "cancel"],

        setDataSource: function (dataSource, noFetch) {
            var that = this;
            if (that.dataSource && that._refreshHandler) that.dataSource.unbind("change", that._refreshHandler);
            that.dataSource = DataSource.create(dataSource);
            that._refreshHandler = function () { that.refresh(); };
            that.dataSource.bind("change", that._refreshHandler);
            if (that.pagerElement) {
                var old = that.pagerElement.data("kendoPager");
                if (old) old.destroy();
                that.pagerElement.empty().kendoPager({ dataSource: that.dataSource });
            }
            if (!noFetch) that.dataSource.fetch();
        },

        refresh: function () {
            var that = this, body = that.table.find("tbody").empty();
            $.each(that.dataSource.view(), function (i, item) {
                var tr = $('<tr role="row"></tr>').attr("data-uid", item.uid);
                $.each(that.columns, function (j, c) {
                    var td = $("<td></td>");
                    if (c.attributes) td.attr(c.attributes);
                    if (c.hidden) td.hide();
                    if (c.command) {
                        $.each($.isArray(c.command) ? c.command : [c.command], function (k, cmd) {
                            cmd = typeof cmd === "string" ? { name: cmd } : cmd;
                            if (cmd.template) td.append(toTemplate(cmd.template)(item));
                            else $('<button type="button" class="k-button"></button>').addClass("k-grid-" + (cmd.name || j + "-" + k)).text(cmd.text || cmd.name).appendTo(td);
                        });
                    } else if (c.template) {
                        td.html(toTemplate(c.template)(item));
                    } else if (c.field) {
                        td.html(cellText(item, c.field));
                    }
                    tr.append(td);
                });
                body.append(tr);
            });
            that.trigger("dataBound");
        },

        _commandFor: function (target) {
            var found = null;
            $.each(this.columns, function (j, c) {
                if (!c.command) return;
                $.each($.isArray(c.command) ? c.command : [c.command], function (k, cmd) {
                    if (typeof cmd !== "string" && cmd.click && $(target).closest(".k-grid-" + (cmd.name || j + "-" + k)).length) found = cmd;
                });
            });
            return found;
        },

        _wire: function () {
            var that = this;
            that.element.on("click", ".k-grid-add", function (e) { e.preventDefault(); that.addRow(); });
            that.element.on("click", "tbody tr", function (e) {
                if (!$(this).closest("table").is(that.table)) return;
                var cmd = that._commandFor(e.target);
                if (cmd) { cmd.click.call(that, $.extend(e, { target: e.target })); return; }
                if ($(e.target).closest(".k-grid-edit").length) { e.preventDefault(); that.editRow($(this)); return; }
                if ($(e.target).closest(".k-grid-delete").length) { e.preventDefault(); that.removeRow($(this)); return; }
                if (that.options.selectable) {
                    that.clearSelection();
                    $(this).addClass("k-selected k-state-selected");
                    that.trigger("change");
                }
            });
        },

        select: function (rows) {
            if (rows !== undefined) {
                this.clearSelection();
                $(rows).addClass("k-selected k-state-selected");
                return;
            }
            return this.table.find("tbody tr.k-selected");
        },
        clearSelection: function () { this.table.find("tbody tr").removeClass("k-selected k-state-selected"); },
        dataItem: function (tr) { return this.dataSource.getByUid($(tr).closest("tr[data-uid]").attr("data-uid")); },
        items: function () { return this.table.find("tbody tr"); },
        resize: function () { },

        addRow: function () {
            var model = this.dataSource.insert(0, {});
            this._edit(model);
        },
        editRow: function (row) {
            var model = row instanceof kendo.data.Model ? row : this.dataItem(row);
            if (model) this._edit(model);
        },
        removeRow: function (row) {
            var model = this.dataItem(row);
            if (!model) return;
            if (this.options.editable && this.options.editable.confirmation === false || window.confirm("Are you sure you want to delete this record?")) {
                if (this.trigger("remove", { model: model, row: $(row) })) return;
                this.dataSource.remove(model);
                this.dataSource.sync();
            }
        },
        saveChanges: function () { this.dataSource.sync(); },
        cancelChanges: function () { this.dataSource.cancelChanges(); },

        _edit: function (model) {
            var that = this, editable = that.options.editable, saved = false;
            if (that.trigger("beforeEdit", { model: model })) return;
            var container = $('<div class="k-popup-edit-form k-edit-form-container"></div>');
            var form = $('<div class="k-edit-form"></div>').appendTo(container);
            if (editable && editable.template) {
                form.html(toTemplate(editable.template)(model));
            } else {
                $.each(that.columns, function (i, c) {
                    if (!c.field || c.command) return;
                    var field = model.fields && model.fields[c.field];
                    if (field && field.editable === false) return;
                    $('<div class="k-edit-label"></div>').append($("<label></label>").text(c.title || c.field)).appendTo(form);
                    var cell = $('<div class="k-edit-field"></div>').attr("data-container-for", c.field).appendTo(form);
                    if (c.editor) {
                        c.editor(cell, { field: c.field, model: model, values: c.values });
                    } else {
                        var type = field && field.type;
                        var input = $('<input class="k-input k-textbox" />').attr("name", c.field)
                            .attr("data-bind", (type === "boolean" ? "checked:" : "value:") + c.field);
                        if (type === "boolean") input.attr("type", "checkbox");
                        if (type === "date") input.attr("type", "date");
                        cell.append(input);
                        if (type === "number") input.kendoNumericTextBox();
                    }
                });
            }
            var buttons = $('<div class="k-edit-buttons k-state-default"></div>').appendTo(container);
            var update = $('<button type="button" class="k-button k-primary k-grid-update">Update</button>').appendTo(buttons);
            var cancel = $('<button type="button" class="k-button k-grid-cancel">Cancel</button>').appendTo(buttons);
            var win = container.kendoWindow({
                modal: true, title: model.isNew() ? "Add" : "Edit", width: (editable && editable.window && editable.window.width) || 500,
                close: function () {
                    if (!saved) { that.dataSource.cancelChanges(model); that.trigger("cancel", { model: model }); }
                    setTimeout(function () { win.destroy(); }, 0);
                }
            }).data("kendoWindow");
            // As Kendo's editable: an editor known only by its name is bound to that field.
            form.find(":input[name]:not(:button, .k-combobox .k-input-inner, [data-role=upload], [type=file])").each(function () {
                var binding = $(this).attr("data-bind") || "", name = this.type === "checkbox" || this.type === "radio" ? "checked:" : "value:";
                if (binding.indexOf(name) === -1) $(this).attr("data-bind", binding + (binding ? "," : "") + name + this.name);
            });
            kendo.bind(form, model);
            that.trigger("edit", { container: container, model: model });
            update.on("click", function () {
                if (that.trigger("save", { model: model, container: container })) return;
                saved = true;
                that.dataSource.sync();
                win.close();
            });
            cancel.on("click", function () { win.close(); });
            win.center().open();
        },

        destroy: function () {
            if (this.dataSource && this._refreshHandler) this.dataSource.unbind("change", this._refreshHandler);
            this.element.off();
            Widget.fn.destroy.call(this);
            this.element.removeData("kendoGrid");
        }
    });
    ui.plugin(Grid);

    /* ------------------------------------------------------------ TreeList */
    var TreeList = Widget.extend({
        init: function (element, options) {
            var that = this;
            Widget.fn.init.call(that, element, options);
            options = that.options;
            that.columns = options.columns || [];
            that.element.addClass("k-treelist k-grid k-widget").empty();
            that.table = $('<table style="width:100%"><tbody></tbody></table>').appendTo(
                $('<div class="k-grid-content"></div>').css(options.height ? { maxHeight: options.height, overflowY: "auto" } : {}).appendTo(that.element));
            var ds = options.dataSource || {};
            var model = (ds.schema && ds.schema.model) || {};
            that.idField = model.id || "id";
            that.parentField = model.parentId || "parentId";
            that.dataSource = DataSource.create(ds);
            that.dataSource.bind("change", function () { that.refresh(); });
            that.element.on("click", "tbody tr", function () {
                if (!that.options.selectable || !$(this).closest("table").is(that.table)) return;
                that.clearSelection();
                $(this).addClass("k-selected k-state-selected");
                that.trigger("change");
            });
            if (options.dragAndDrop) {
                that.element.kendoDraggable({
                    filter: "tbody tr",
                    hint: function (row) { return $('<div class="k-drag-clue"></div>').text($(row).text()); },
                    dragstart: function (e) { that.trigger("dragstart", { source: that.dataItem(e.currentTarget) }); }
                });
            }
            that.dataSource.fetch();
        },
        options: { name: "TreeList", columns: [], selectable: false, dragAndDrop: false, height: null },
        events: ["change", "dataBound", "dragstart"],
        refresh: function () {
            var that = this, body = that.table.find("tbody").empty(), items = that.dataSource.view();
            var ids = {};
            $.each(items, function (i, item) { ids[item[that.idField]] = true; });
            function write(item, level) {
                var tr = $("<tr></tr>").attr("data-uid", item.uid);
                $.each(that.columns, function (j, c) {
                    var td = $("<td></td>").css("padding-left", (level * 16 + 4) + "px");
                    td.html(c.template ? toTemplate(c.template)(item) : cellText(item, c.field));
                    tr.append(td);
                });
                body.append(tr);
                $.each(items, function (i, child) {
                    if (child[that.parentField] !== null && child[that.parentField] !== undefined && child[that.parentField] == item[that.idField]) write(child, level + 1);
                });
            }
            $.each(items, function (i, item) {
                var parent = item[that.parentField];
                if (parent === null || parent === undefined || parent === "" || !ids[parent]) write(item, 0);
            });
            that.trigger("dataBound");
        },
        select: function () { return this.table.find("tbody tr.k-selected"); },
        clearSelection: function () { this.table.find("tbody tr").removeClass("k-selected k-state-selected"); },
        dataItem: function (tr) { return tr ? this.dataSource.getByUid($(tr).closest("tr").attr("data-uid")) : null; }
    });
    ui.plugin(TreeList);

    /* ----------------------------------------------------------- Scheduler */
    function startOfDay(d) { d = new Date(d); d.setHours(0, 0, 0, 0); return d; }
    function addDays(d, n) { d = new Date(d); d.setDate(d.getDate() + n); return d; }

    var Scheduler = Widget.extend({
        init: function (element, options) {
            var that = this;
            Widget.fn.init.call(that, element, options);
            options = that.options;
            that.element.addClass("k-scheduler k-widget").empty();
            that.viewNames = $.map(options.views || ["week"], function (v) { return typeof v === "string" ? v : v.type; });
            that.viewName = "week";
            $.each(options.views || [], function (i, v) { if (typeof v !== "string" && v.selected) that.viewName = v.type; });
            that.date = startOfDay(options.date || new Date());
            var toolbar = $('<div class="k-scheduler-toolbar k-toolbar"></div>').appendTo(that.element);
            $('<button type="button" class="k-button" data-nav="today">Today</button><button type="button" class="k-button" data-nav="-1">&lt;</button><button type="button" class="k-button" data-nav="1">&gt;</button><span class="k-scheduler-range xs-ml-10"></span>').appendTo(toolbar);
            $.each(that.viewNames, function (i, v) { $('<button type="button" class="k-button"></button>').attr("data-view", v).text(v).appendTo(toolbar); });
            toolbar.on("click", "[data-nav]", function () {
                var nav = $(this).attr("data-nav");
                that.date = nav === "today" ? startOfDay(new Date()) : addDays(that.date, Number(nav) * that._length());
                that._render(); that.dataSource.read();
            });
            toolbar.on("click", "[data-view]", function () { that.viewName = $(this).attr("data-view"); that._render(); that.dataSource.read(); });
            that.contentElement = $('<div class="k-scheduler-content"></div>').css(options.height ? { maxHeight: options.height, overflowY: "auto" } : {}).appendTo(that.element);
            that.dataSource = DataSource.create(options.dataSource || {});
            that.dataSource.bind("change", function () { that._renderEvents(); });
            that.contentElement.on("click", ".k-event", function (e) {
                if ($(e.target).closest(".k-event-delete").length) return;
                var ev = that.dataSource.getByUid($(this).attr("data-uid"));
                var args = { event: ev };
                that.trigger("edit", args);
            });
            that.contentElement.on("click", ".k-event-delete", function () {
                var ev = that.dataSource.getByUid($(this).closest(".k-event").attr("data-uid"));
                if (ev && !that.trigger("remove", { event: ev }) && window.confirm("Are you sure you want to delete this event?")) {
                    that.dataSource.remove(ev);
                    that.dataSource.sync();
                }
            });
            that._render();
            that.dataSource.fetch();
        },
        options: { name: "Scheduler", views: ["day", "week", "month"], height: null, date: null, resources: [] },
        events: ["dataBound", "edit", "move", "moveEnd", "resize", "resizeEnd", "remove", "change"],

        _length: function () { return this.viewName === "day" ? 1 : this.viewName === "month" ? 35 : 7; },
        _first: function () {
            if (this.viewName === "day") return this.date;
            if (this.viewName === "month") {
                var first = new Date(this.date.getFullYear(), this.date.getMonth(), 1);
                return addDays(first, -first.getDay());
            }
            return addDays(this.date, -this.date.getDay());
        },
        view: function () {
            var that = this, first = that._first();
            return {
                content: that.contentElement,
                startDate: function () { return first; },
                endDate: function () { return addDays(first, that._length() - 1); }
            };
        },
        slotByPosition: function (x, y) {
            var found = null;
            this.contentElement.find("td[data-date]").each(function () {
                var o = $(this).offset();
                if (x >= o.left && x <= o.left + $(this).outerWidth() && y >= o.top && y <= o.top + $(this).outerHeight()) {
                    var start = new Date(Number($(this).attr("data-date")));
                    found = { startDate: start, endDate: addDays(start, 1), element: this };
                }
            });
            return found;
        },
        _render: function () {
            var that = this, first = that._first(), days = that._length();
            var table = $('<table class="k-scheduler-table" style="width:100%;table-layout:fixed"></table>');
            var perRow = that.viewName === "day" ? 1 : 7, tr;
            for (var i = 0; i < days; i++) {
                if (i % perRow === 0) tr = $("<tr></tr>").appendTo(table);
                var day = addDays(first, i);
                $('<td style="vertical-align:top;height:' + (that.viewName === "month" ? 110 : 400) + 'px;border:1px solid #ddd"></td>')
                    .attr("data-date", day.getTime())
                    .append($('<div class="k-scheduler-date"></div>').text(kendo.toString(day, "ddd M/d")))
                    .appendTo(tr);
            }
            that.contentElement.empty().append(table);
            that.element.find(".k-scheduler-range").text(kendo.toString(first, "d") + " - " + kendo.toString(addDays(first, days - 1), "d"));
        },
        _color: function (ev) {
            var color = null;
            $.each(this.options.resources || [], function (i, r) {
                var v = ev[r.field];
                $.each(r.dataSource || [], function (j, d) { if (d.value === v) color = d.color; });
            });
            return color;
        },
        _renderEvents: function () {
            var that = this;
            that.contentElement.find(".k-event").remove();
            $.each(that.dataSource.view(), function (i, ev) {
                if (!(ev.start instanceof Date) || !(ev.end instanceof Date)) return;
                that.contentElement.find("td[data-date]").each(function () {
                    var day = new Date(Number($(this).attr("data-date"))), next = addDays(day, 1);
                    if (ev.start < next && ev.end >= day) {
                        var el = $('<div class="k-event" style="margin:2px;padding:2px;cursor:pointer;color:#fff;background:#3f51b5"></div>')
                            .attr("data-uid", ev.uid).attr("title", ev.title || "")
                            .append($("<span></span>").text(ev.title || ""))
                            .append(' <a class="k-event-delete" title="Delete" style="float:right;cursor:pointer">&times;</a>');
                        var color = that._color(ev);
                        if (color) el.css("background", color);
                        $(this).append(el);
                    }
                });
            });
            that.contentElement.find(".k-event").kendoDraggable({
                hint: function (el) { return $(el).clone().addClass("k-drag-clue"); },
                dragend: function (e) {
                    var ev = that.dataSource.getByUid(e.currentTarget.attr("data-uid"));
                    var slot = that.slotByPosition(e.x.location, e.y.location);
                    if (!ev || !slot) return;
                    var from = startOfDay(ev.start), delta = Math.round((slot.startDate - from) / 86400000);
                    if (delta === 0) return;
                    var args = { event: ev, start: addDays(ev.start, delta), end: addDays(ev.end, delta) };
                    if (that.trigger("move", args) || that.trigger("moveEnd", args)) return;
                    ev.set("start", args.start);
                    ev.set("end", args.end);
                    that.dataSource.sync();
                }
            });
            that.trigger("dataBound");
        },
        refresh: function () { this._renderEvents(); },
        resize: function () { }
    });
    ui.plugin(Scheduler);

    /* -------------------------------------------------------------- Upload */
    var Upload = Widget.extend({
        init: function (element, options) {
            var that = this;
            Widget.fn.init.call(that, element, options);
            options = that.options;
            that.name = that.element.attr("name") || "files";
            that.element.attr("multiple", "multiple");
            that.list = $('<ul class="k-upload-files"></ul>').insertAfter(that.element);
            that.element.on("change", function () { that._upload(this.files); this.value = ""; });
            if (options.dropZone) {
                $(document).on("dragover", options.dropZone, function (e) { e.preventDefault(); });
                $(document).on("drop", options.dropZone, function (e) {
                    e.preventDefault();
                    that._upload(e.originalEvent.dataTransfer.files);
                });
            }
        },
        options: { name: "Upload", async: {}, dropZone: null, validation: {} },
        events: ["select", "upload", "success", "error", "complete"],
        _upload: function (files) {
            var that = this, allowed = (that.options.validation && that.options.validation.allowedExtensions) || that.options.allowedExtensions;
            var list = $.grep($.makeArray(files), function (f) {
                if (!allowed || !allowed.length) return true;
                var ext = f.name.split(".").pop().toLowerCase();
                return $.grep(allowed, function (a) { return a.toLowerCase().replace(/^\./, "") === ext; }).length > 0;
            });
            if (!list.length || that.trigger("select", { files: list })) return;
            var data = new FormData();
            $.each(list, function (i, f) { data.append(that.options.async.saveField || that.name, f); });
            var items = $.map(list, function (f) { return $("<li></li>").text(f.name + " ...").appendTo(that.list)[0]; });
            $.ajax({ url: that.options.async.saveUrl, type: "POST", data: data, processData: false, contentType: false })
                .done(function (response) { $(items).append(" done"); that.trigger("success", { files: list, response: response, operation: "upload" }); })
                .fail(function (xhr) { $(items).append(" failed"); that.trigger("error", { files: list, XMLHttpRequest: xhr, operation: "upload" }); })
                .always(function () { that.trigger("complete"); });
        }
    });
    ui.plugin(Upload);

    /* -------------------------------------------------------------- Switch */
    var Switch = Widget.extend({
        init: function (element, options) {
            var that = this;
            Widget.fn.init.call(that, element, options);
            that.element.attr("type", "checkbox");
            if (that.options.checked !== null) that.element.prop("checked", !!that.options.checked);
            that.label = $('<span class="k-switch-label xs-ml-10"></span>').insertAfter(that.element);
            // The state goes into the value too (before "change"), for a value binding such as a popup editor's.
            that.element.on("click", function () { this.value = this.checked; });
            that.element.on("change", function () { that._label(); that.trigger("change", { checked: that.check() }); });
            that._label();
        },
        options: { name: "Switch", checked: null, messages: { checked: "On", unchecked: "Off" } },
        events: ["change"],
        _label: function () { this.label.text(this.element.prop("checked") ? this.options.messages.checked : this.options.messages.unchecked); },
        check: function (value) {
            if (value === undefined) return this.element.prop("checked");
            this.element.prop("checked", !!value).trigger("change");
        }
    });
    ui.plugin(Switch);

    /* ---------------------------------------------------------------- Chat */
    var Chat = Widget.extend({
        init: function (element, options) {
            var that = this;
            Widget.fn.init.call(that, element, options);
            that.user = { id: kendo.guid(), name: (that.options.user && that.options.user.name) || "User" };
            that.element.addClass("k-chat k-widget").empty();
            if (that.options.width) that.element.css("width", that.options.width);
            that.messages = $('<div class="k-message-list" style="overflow-y:auto;height:calc(100% - 50px)"></div>').appendTo(that.element);
            var box = $('<div class="k-message-box flex-row"></div>').appendTo(that.element);
            that.input = $('<input class="k-input k-textbox flex-grow-1" placeholder="Type a message..." />').appendTo(box);
            var send = $('<button type="button" class="k-button k-button-send">Send</button>').appendTo(box);
            function post() {
                var text = that.input.val();
                if (!text) return;
                that.input.val("");
                that.renderMessage({ text: text, timestamp: new Date() }, that.user);
                that.trigger("post", { text: text, timestamp: new Date(), from: that.user });
            }
            send.on("click", post);
            that.input.on("keydown", function (e) { if (e.key === "Enter") post(); });
        },
        options: { name: "Chat", user: null, width: null, height: null, toolbar: null },
        events: ["post", "toolClick", "sendMessage"],
        getUser: function () { return this.user; },
        renderMessage: function (message, sender) {
            var own = sender && sender.id === this.user.id;
            $('<div class="k-message"></div>').css({ textAlign: own ? "right" : "left", margin: "4px" })
                .append($("<small></small>").text((sender && sender.name) || ""))
                .append($("<div></div>").text(message.text || ""))
                .appendTo(this.messages);
            this.messages.scrollTop(this.messages[0].scrollHeight);
        },
        destroy: function () {
            Widget.fn.destroy.call(this);
            this.element.removeData("kendoChat").off();
        }
    });
    ui.plugin(Chat);
})(window.jQuery, window.kendo);
