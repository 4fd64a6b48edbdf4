// Browser side of Brasatra.RMS.App.Lib.BrowserService (IBrowserService).
window.rmsBrowserService = {
    pickedFile: null,

    openUrl: function (url, target) {
        window.open(url, target);
    },

    saveFile: async function (fileName, streamReference) {
        const url = URL.createObjectURL(new Blob([await streamReference.arrayBuffer()]));
        const link = document.createElement('a');
        link.href = url;
        link.download = fileName ?? '';
        link.click();
        URL.revokeObjectURL(url);
    },

    // Resolves to the picked file's name (the file is kept for takePickedFile) or null on cancel.
    pickFile: function (accept) {
        return new Promise(resolve => {
            const input = document.createElement('input');
            input.type = 'file';
            input.accept = accept;
            input.style.display = 'none';
            const done = file => {
                input.remove();
                window.rmsBrowserService.pickedFile = file ?? null;
                resolve(file ? file.name : null);
            };
            input.addEventListener('change', () => done(input.files[0]));
            input.addEventListener('cancel', () => done(null));
            document.body.appendChild(input);
            input.click();
        });
    },

    takePickedFile: function () {
        const file = window.rmsBrowserService.pickedFile;
        window.rmsBrowserService.pickedFile = null;
        return file;
    },

    lockUnlockUI: function (lock) {
        let overlay = document.getElementById('rms-browserservice-lock');
        if (lock && !overlay) {
            overlay = document.createElement('div');
            overlay.id = 'rms-browserservice-lock';
            overlay.style.cssText = 'position:fixed;inset:0;z-index:2147483647;cursor:wait;background:transparent';
            document.body.appendChild(overlay);
            document.activeElement?.blur();
        } else if (!lock && overlay) {
            overlay.remove();
        }
    }
};
