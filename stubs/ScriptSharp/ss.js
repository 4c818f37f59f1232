// Stand-in for the Script# runtime: what the stand-in compiler's scripts lean on, and the framework
// names that src/ calls mapped onto the browser, jQuery and QUnit.
(function (g) {
    const ss = g.ss = { classes: [] };
    const $ = g.jQuery;
    ss.ns = name => name.split('.').reduce((o, p) => o[p] || (o[p] = {}), g);
    ss.reg = (name, c) => {
        const dot = name.lastIndexOf('.');
        ss.ns(name.slice(0, dot))[name.slice(dot + 1)] = c;
        c.fullName = name;
        ss.classes.push(c);
    };
    ss.count = o => Object.keys(o).length;
    ss.keys = o => Object.keys(o);
    ss.pairs = o => Object.keys(o).map(key => ({ key, value: o[key] }));

    // A dictionary is a plain object built from its name/value pairs.
    function dictionary(pairs) {
        const o = {};
        for (let i = 0; i < pairs.length; i += 2) o[pairs[i]] = pairs[i + 1];
        return o;
    }
    Object.assign(ss.ns('System'), {
        Dictionary: dictionary, Exception: Error, RegularExpression: RegExp,
        String: { format: (format, args) => format.replace(/\{(\d+)\}/g, (m, i) => String(args[i])) },
        Int32: { parse: (s, radix) => parseInt(s, radix) },
        Double: { parse: parseFloat },
        Type: {
            setField: (o, name, value) => { o[name] = value; },
            hasField: (o, name) => name in o,
            deleteField: (o, name) => { delete o[name]; },
            getScriptType: o => typeof o
        }
    });
    ss.ns('System.Collections.Generic').Dictionary = dictionary;
    Object.assign(ss.ns('System.Html'), { Window: g, Document: g.document });
    ss.ns('System.Serialization').Json = JSON;
    ss.ns('jQueryApi').jQuery = {
        get document() { return $(g.document); },
        select: selector => $(selector),
        fromHtml: html => $(html),
        ajax: options => $.ajax(options)
    };
    Object.assign($.fn, { getDataValue: $.fn.data, getWidth: $.fn.width, getHeight: $.fn.height, attribute: $.fn.attr });

    // System.Testing on QUnit: the assert of the running test, and the resume of a paused one.
    let current, resume;
    const passWithoutAssertions = assert => { if (!assert.test.assertions.length) assert.expect(0); };
    Object.assign(ss.ns('System.Testing'), {
        TestClass: class TestClass { },
        Assert: { isTrue: (condition, message) => current.ok(condition, message) },
        TestEngine: {
            waitForAsyncCompletion: () => {
                const assert = current, done = assert.async();
                resume = () => { passWithoutAssertions(assert); done(); };
            },
            resumeOnAsyncCompleted: () => resume()
        }
    });

    // Runs every test method of every TestClass in order, each on a new instance, and writes a
    // plain report into <pre id="report">.
    ss.runTests = () => {
        const lines = [], report = g.document.createElement('pre');
        report.id = 'report';
        g.document.body.appendChild(report);
        QUnit.config.reorder = false;
        QUnit.config.testTimeout = 10000;
        QUnit.on('testEnd', t => {
            lines.push(`${t.status}: ${t.fullName.join(' ')}`);
            t.errors.forEach(e => lines.push(`    ${e.message}`));
        });
        QUnit.on('runEnd', r => {
            lines.push(`${r.testCounts.passed} passed, ${r.testCounts.failed} failed`);
            report.textContent = lines.join('\n');
        });
        for (const c of ss.classes.filter(c => c.prototype instanceof System.Testing.TestClass)) {
            QUnit.module(c.fullName);
            for (const name of Object.getOwnPropertyNames(c.prototype).filter(n => /^test/.test(n))) {
                QUnit.test(name, assert => {
                    current = assert;
                    resume = null;
                    new c()[name]();
                    if (!resume) passWithoutAssertions(assert);
                });
            }
        }
    };
})(window);
