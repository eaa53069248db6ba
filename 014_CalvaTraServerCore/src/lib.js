// Copies the browser files of the npm packages into wwwroot/lib (run by `npm install`, see package.json).
const fs = require("fs");
const path = require("path");
const copies = {
  "jquery/dist/jquery.min.js": "jquery/dist/jquery.min.js",
  "kendo-ui-core/umd/kendo.ui.core.min.js": "kendo-ui-core/js/kendo.ui.core.min.js",
  "@progress/kendo-theme-default/dist/all.css": "kendo-theme-default/dist/all.css",
  "semantic-ui-css/semantic.min.css": "semantic-ui-css/semantic.min.css",
  "semantic-ui-css/semantic.min.js": "semantic-ui-css/semantic.min.js",
  "semantic-ui-css/themes": "semantic-ui-css/themes",
  "@microsoft/signalr/dist/browser/signalr.min.js": "signalr/dist/browser/signalr.min.js",
  "signature_pad/dist/signature_pad.umd.min.js": "signature_pad/dist/signature_pad.umd.min.js",
  "@fortawesome/fontawesome-free/css/all.min.css": "fontawesome/css/all.min.css",
  "@fortawesome/fontawesome-free/webfonts": "fontawesome/webfonts",
};
for (const [from, to] of Object.entries(copies)) {
  const source = path.join(__dirname, "node_modules", from);
  if (!fs.existsSync(source)) { console.error("missing " + source); process.exitCode = 1; continue; }
  const target = path.join(__dirname, "wwwroot", "lib", to);
  fs.mkdirSync(path.dirname(target), { recursive: true });
  fs.cpSync(source, target, { recursive: true });
}
